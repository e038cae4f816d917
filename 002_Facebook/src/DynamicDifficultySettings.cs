/*
 * Reads difficulty values from the dynamic difficulty config: a curve indexed by global level, and
 * default difficulties by board size. The feature counts as enabled only when the config allows it
 * and the language is English, and Namespace names the active mode.
 */
using Fenlera;
using Syreza;

public class DynamicDifficultySettings : Singleton<DynamicDifficultySettings>
{
    public bool IsEnabled()
    {
        var active = DynamicDifficultyModel.GetConfig().IsEnabled && (Localization.Instance.language == Language.ENGLISH); 
        return active;
    } 
    
    public float GetDifficultyFromCurve(int globalLevelIndex)
    {
        var curve = DynamicDifficultyModel.GetConfig().DifficultyCurve;
        if(globalLevelIndex >= curve.Length){
            globalLevelIndex = curve.Length - 1; 
            // just in case someone makes a pack that is too big
        }
        var difficulty = curve[globalLevelIndex];
        return difficulty;
    }
    
    public float GetDefualtDifficultyForBoardSize(int size)
    {
        var boardDifficulties = DynamicDifficultyModel.GetConfig().BoardDifficulties;
        // Board sizes start at 2, so size 2 maps to entry 0 and size 5 to entry 3; sizes past
        // either end clamp to the first or last entry.
        var index = size - 2;
        index = (index < 0 ? 0 : (index > boardDifficulties.Length - 1 ? boardDifficulties.Length - 1 : index));
        var difficulty = boardDifficulties[index];
        return difficulty;
    }

    public string Namespace()
    {
        return IsEnabled() ? "dynamic" : "default";
    }
}
