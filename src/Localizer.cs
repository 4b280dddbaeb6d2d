/*
 * Keeps a Text component showing the localized string for nameString. It refreshes when the
 * culture changes, when the component is enabled and when SetNewText swaps the key.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localizer : MonoBehaviour
{
    [SerializeField]
    private string nameString;

    private LocalizationManager localizer;

    void Start()
    {
        this.localizer = FindObjectOfType<LocalizationManager>();
        this.localizer.ActiveCultureChanged += OnCultureChange;
        OnCultureChange();
    }

    private void OnEnable()
    {
        // On the first enable this runs before Start, while localizer is still null, so the guard
        // in OnCultureChange skips the update.
        OnCultureChange();
    }

    private void OnDestroy()
    {
        if (this.localizer != null)
        {
            this.localizer.ActiveCultureChanged -= OnCultureChange;
        }
    }

    private void OnCultureChange()
    {
        var txt = this.GetComponent<Text>();

        if (txt != null && this.localizer != null)
        {
            txt.text = this.localizer.GetString(this.nameString);
        }
    }

    public void SetNewText(string newText)
    {
        this.nameString = newText;
        OnCultureChange();
    }

    public string GetLocalizerText()
    {
        return nameString;
    }

}
