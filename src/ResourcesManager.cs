using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Health and stamina of both fighters during a round. Each stat level adds to one value:
/// Endurance max stamina, Health max health, Regeneration stamina per second, Bleed health lost per
/// second by the one it hits, Armor % damage taken off, Weapon damage, Crit Chance % of a crit,
/// Breath Breaker stamina taken by a hit. The numbers are resource_setup rows "[stat]Base" and
/// "[stat]PerLevel", plus bleedTime, heavyMultiplier, critMultiplier, attackCost, heavyCost, dodgeCost.
/// </summary>
public class ResourcesManager : MonoBehaviour
{
    private static ResourcesManager _instance;

    public static ResourcesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ResourcesManager>();
            }
            return _instance;
        }
    }

    [Serializable]
    public class Side
    {
        public float health, maxHealth, stamina, maxStamina, regen, bleed, armor, damage, crit, breath;
        public float bleedTaken, bleedTimeLeft;
    }

    public Side player = new Side();
    public Side enemy = new Side();
    public bool roundIsRunning;

    Dictionary<string, float> values = new Dictionary<string, float>();

    public void ParseResourceSetup(ResourceSetup[] rows)
    {
        values = rows.ToDictionary(r => r.name, r => r.value);
    }

    float Value(string stat, int level)
    {
        return values[stat + "Base"] + level * values[stat + "PerLevel"];
    }

    Side MakeSide(Fighter.Stats stats)
    {
        Side side = new Side
        {
            maxStamina = Value("stamina", stats[0]),
            maxHealth = Value("health", stats[1]),
            regen = Value("regen", stats[2]),
            bleed = Value("bleed", stats[3]),
            armor = Value("armor", stats[4]),
            damage = Value("damage", stats[5]),
            crit = Value("crit", stats[6]),
            breath = Value("breath", stats[7])
        };
        side.health = side.maxHealth;
        side.stamina = side.maxStamina;
        return side;
    }

    public void NewRound(Fighter.Stats playerStats, Fighter.Stats enemyStats)
    {
        player = MakeSide(playerStats);
        enemy = MakeSide(enemyStats);
        roundIsRunning = true;
    }

    public void StopRound()
    {
        roundIsRunning = false;
    }

    void Update()
    {
        if (!roundIsRunning) return;
        Tick(player);
        Tick(enemy);
    }

    void Tick(Side side)
    {
        side.stamina = Math.Min(side.maxStamina, side.stamina + side.regen * Time.deltaTime);
        // Bleeding never kills: it stops at 1 health.
        if (side.bleedTimeLeft > 0 && side.health > 1)
        {
            side.bleedTimeLeft -= Time.deltaTime;
            side.health = Math.Max(1, side.health - side.bleedTaken * Time.deltaTime);
        }
    }

    /// <summary>
    /// The enemy's strike lands on the player. True on a crit; health can reach 0.
    /// </summary>
    public bool HitPlayer(bool heavy)
    {
        return Hit(enemy, player, heavy);
    }

    public bool HitEnemy(bool heavy)
    {
        return Hit(player, enemy, heavy);
    }

    bool Hit(Side attacker, Side defender, bool heavy)
    {
        bool crit = UnityEngine.Random.Range(0f, 100f) < attacker.crit;
        float damage = attacker.damage * (heavy ? values["heavyMultiplier"] : 1) * (crit ? values["critMultiplier"] : 1);
        defender.health = Math.Max(0, defender.health - damage * (1 - defender.armor / 100));
        defender.stamina = Math.Max(0, defender.stamina - attacker.breath);
        defender.bleedTaken = attacker.bleed;
        defender.bleedTimeLeft = values["bleedTime"];
        return crit;
    }

    float AttackCost(bool heavy)
    {
        return values[heavy ? "heavyCost" : "attackCost"];
    }

    void Spend(Side side, float amount)
    {
        side.stamina = Math.Max(0, side.stamina - amount);
    }

    public bool IsEnoughStaminaForAttackAI(StanceType stance, bool heavy)
    {
        return enemy.stamina >= AttackCost(heavy);
    }

    public void UseStaminaForAttackAI(StanceType stance, bool heavy)
    {
        Spend(enemy, AttackCost(heavy));
    }

    public bool IsEnoughStaminaForDodgeAI()
    {
        return enemy.stamina >= values["dodgeCost"];
    }

    public void UseStaminaForDodgeAI()
    {
        Spend(enemy, values["dodgeCost"]);
    }

    public bool IsEnoughStaminaForAttackP1(StanceType stance, bool heavy)
    {
        return player.stamina >= AttackCost(heavy);
    }

    public void UseStaminaForAttackP1(StanceType stance, bool heavy)
    {
        Spend(player, AttackCost(heavy));
    }

    public bool IsEnoughStaminaForDodgeP1()
    {
        return player.stamina >= values["dodgeCost"];
    }

    public void UseStaminaForDodgeP1()
    {
        Spend(player, values["dodgeCost"]);
    }
}
