/*
 * Relabels a Dropdown's caption and options from localization keys whenever the culture changes,
 * and can also act as the culture picker. Start needs a LocalizationManager in the scene, and
 * OnDestroy unsubscribes from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeDropdown : MonoBehaviour {
    [SerializeField] string[] nameStrings = null;
    [SerializeField] bool isChangingCulture = false;

    private LocalizationManager localizer;
    private Dropdown dd;

    void Start () {
        this.localizer = FindObjectOfType<LocalizationManager>();
        this.localizer.ActiveCultureChanged += OnCultureChange;
        dd = GetComponent<Dropdown>();

        if(this.isChangingCulture)
        {
            // The selected option's index goes straight to ChangeCulture(int), so the option order
            // must match the manager's culture list.
            this.dd.onValueChanged.AddListener(this.localizer.ChangeCulture);
        }

        OnCultureChange();
    }

    private void OnDestroy()
    {
        if(this.localizer != null)
        {
            this.localizer.ActiveCultureChanged -= OnCultureChange;
        }
    }

    private void OnCultureChange()
    {
        if(dd != null)
        {
            GetComponentInChildren<Text>().text = this.localizer.GetString(this.nameStrings[this.dd.value]);

            // Loops over nameStrings, so it must not have more entries than the dropdown has
            // options.
            for(int x = 0; x < this.nameStrings.Length; ++x)
            {
                this.dd.options[x].text = this.localizer.GetString(this.nameStrings[x]);
            }
        }
    }
}
