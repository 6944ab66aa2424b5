/*
 * One name and value row, read from the resource_setup sheet.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class ResourceSetup
{
    public string name;
    public float value;
}
