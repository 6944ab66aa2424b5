/*
 * Keeps one instance of every fighter model under this object, shows at most one at a time, and
 * animates the shown model's LookDirection parameter so it glances from side to side. Models are
 * created once in Awake and only toggled afterwards; currentFighter is -1 when none is shown.
 */
using UnityEngine;

public class MenuFighters : MonoBehaviour
{
    private static MenuFighters _instance;
    public static MenuFighters Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MenuFighters>();
            }
            return _instance;
        }
    }

    public GameObject[] modelPrefabs;
    GameObject[] actualModels;
    Animator[] animators;

    public int currentFighter { get; private set; }

    float lookDirection;
    float progressTurn;
    const float periodTurnSec = 3.5f;

    void Awake()
    {
        // Six slots, filled one per prefab; HideAll and ShowFighter walk all six.
        actualModels = new GameObject[6];
        animators = new Animator[6];
        currentFighter = -1;

        for (int i = 0; i < modelPrefabs.Length; i++)
        {
            actualModels[i] = Instantiate(modelPrefabs[i], transform, false);
            animators[i] = actualModels[i].GetComponent<Animator>();
            actualModels[i].SetActive(false);
        }
    }

    /// <summary>
    /// Every 3.5 seconds a new target at least 0.5 away from the current value is drawn; from -0.8,
    /// for example, the target lies in [-0.3, 1], and from the middle band a coin flip picks a
    /// side. Mathf.Lerp clamps progress, so the parameter reaches the target after about a second
    /// and holds there.
    /// </summary>
    void Update()
    {
        progressTurn += Time.deltaTime;

        if (currentFighter >= 0)
        {
            float currentTurn = animators[currentFighter].GetFloat("LookDirection");
            if (progressTurn > periodTurnSec)
            {
                progressTurn = 0;
                if (currentTurn < -0.5f)
                {
                    lookDirection = Random.Range(currentTurn + 0.5f, 1);
                }
                else if (currentTurn > 0.5f)
                {
                    lookDirection = Random.Range(-1, currentTurn - 0.5f);
                }
                else
                {
                    lookDirection = Random.Range(0, 2) >= 1 ? Random.Range(-1, currentTurn - 0.5f) : Random.Range(currentTurn + 0.5f, 1);
                }
            }

            animators[currentFighter].SetFloat("LookDirection", Mathf.Lerp(currentTurn, lookDirection, progressTurn));
        }
    }

    public void HideAll()
    {
        if (currentFighter >= 0)
        {
            animators[currentFighter].SetFloat("LookDirection", 0);
        }
        lookDirection = 0;
        currentFighter = -1;

        for (int i = 0; i < actualModels.Length; i++)
        {
            actualModels[i].SetActive(false);
        }
    }

    public void ShowFighter(int index)
    {
        if (currentFighter == index) return;

        if (currentFighter >= 0)
        {
            animators[currentFighter].SetFloat("LookDirection", 0);
        }
        progressTurn = 0;
        lookDirection = 0;
        currentFighter = index;

        for (int i = 0; i < actualModels.Length; i++)
        {
            actualModels[i].SetActive(i == index);
        }
    }
}
