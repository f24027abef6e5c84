/// <summary>
/// Kinds of march the rally war window sends (MarchSelectParam.m_march_type, MARCH_TYPE's
/// numbers): REINFORCE joins a rally on one side, with the rally's action id and side.
/// </summary>
public enum MarchType
{
    REINFORCE = (int)MARCH_TYPE.RALLY_REINFORCE,
}
