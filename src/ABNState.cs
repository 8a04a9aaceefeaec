/// <summary>
/// How an abnormal state shows on a unit (UnitBattle.abnormal): not at all, only its effect (a
/// sustained buff), or its effect and body colour (a timed buff).
/// </summary>
public enum ABNState
{
    None = 0,
    OnlyEff,
    WithBodyCol,
}
