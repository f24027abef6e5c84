using UnityEngine;

/// <summary>
/// One value of a Form: its key (m_param_key, else the object's name) and its value, the text of
/// the input (UIInput) on the object, else of its label, else the slider's value.
/// </summary>
public class FormParam : MonoBehaviour
{
    public string m_param_key = string.Empty;

    public string ParamKey()
    {
        return string.IsNullOrEmpty(m_param_key) ? gameObject.name : m_param_key;
    }

    public object ParamValue()
    {
        UIInput[] inputs = GetComponents<UIInput>();
        if (inputs.Length > 0)
        {
            return inputs[0].value;
        }
        UILabel[] labels = GetComponents<UILabel>();
        if (labels.Length > 0)
        {
            return labels[0].text;
        }
        UISlider[] sliders = GetComponents<UISlider>();
        if (sliders.Length > 0)
        {
            return sliders[0].sliderValue;
        }
        return string.Empty;
    }
}
