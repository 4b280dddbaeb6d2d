/*
 * Loads one JSON key-to-text table per culture from Resources/Cultures at Awake and serves strings
 * for the active culture. The active index is static, so it carries over to later manager
 * instances. Each successful ChangeCulture raises ActiveCultureChanged so subscribed text
 * components can refresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class LocalizationManager : MonoBehaviour
{
    private static int currentCultureIndex = 0;
    readonly string[] cultures = { "en-US", "fr-FR", "de-DE" };
    readonly string pathTemplate = "Cultures/{0}";

    Dictionary<string, Dictionary<string, string>> cultureMapper;

    private void Awake()
    {
        cultureMapper = new Dictionary<string, Dictionary<string, string>>();

        foreach (var culture in cultures)
        {
            TextAsset jsonFile = Resources.Load(string.Format(pathTemplate, culture)) as TextAsset;

            cultureMapper[culture] = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonFile.text);
        }
    }

    /// <summary>
    /// The empty default handler lets the event be raised with no subscribers and no null check.
    /// </summary>
    public event Action ActiveCultureChanged = delegate { };

    public int CultureIndex { get { return currentCultureIndex; } }
    public string Culture { get { return cultures[currentCultureIndex]; } }

    public void ChangeCulture(int cultureID)
    {
        if(cultureID >= 0 && cultureID < cultures.Length)
        {
            currentCultureIndex = cultureID;
            // Raised even when cultureID equals the current index.
            ActiveCultureChanged();
        }
    }

    public void ChangeCulture(string cultureName)
    {
        int index = Array.IndexOf(cultures, cultureName);

        if(index != -1)
        {
            currentCultureIndex = index;
            ActiveCultureChanged();
        }
    }

    public void ChangeCulture(Language cultureEnum)
    {
        ChangeCulture((int)cultureEnum);
    }

    public string GetString(string keyName)
    {
        string message = string.Empty;
        // TryGetValue writes null into message when the key is missing, so an unknown key returns
        // null, not string.Empty.
        cultureMapper[cultures[currentCultureIndex]].TryGetValue(keyName, out message);
        return message;
    }
}
