/// <summary>
/// What a removed logic hands to the logic below it (CLogic.OnRemove, OnChildLogicRemoved); null
/// when there is nothing to tell.
/// </summary>
public class CLogicResult
{
}
