/// <summary>
/// Label ids (doc_label) of the rename window's titles: the player's name and the city's name.
/// Numbered on after the ids that Label gives, past the ids that the code writes as numbers and the rows
/// that other texts hold, so that no two texts share a row.
/// </summary>
public enum LabelType
{
    PERSON_NAME = 18,
    CITY_NAME = 19,
}
