/// <summary>
/// Label ids (doc_label) of the rename window's titles: the player's name and the city's name.
/// Numbered on after the ids that Label gives, so that no two texts share a row.
/// </summary>
public enum LabelType
{
    PERSON_NAME = 11,
    CITY_NAME = 12,
}
