using Newtonsoft.Json;

namespace Fenlera
{
    /// <summary>
    /// Dynamic difficulty settings from the client property "DynamicDifficulty"; these defaults
    /// apply until the server sends them.
    /// </summary>
    public class DynamicDifficultyModel
    {
        [JsonProperty("isEnabled")] public bool IsEnabled = true;
        [JsonProperty("baseSkillLevel")] public int BaseSkillLevel = 1000;
        [JsonProperty("winSkillValue")] public int WinSkillValue = 25;
        [JsonProperty("loseSkillValue")] public int LoseSkillValue = 25;
        [JsonProperty("difficultyCurve")] public float[] DifficultyCurve = { 0.05f, 0.1f, 0.15f, 0.2f, 0.3f, 0.35f, 0.4f, 0.5f, 0.6f };
        [JsonProperty("boardDifficulties")] public float[] BoardDifficulties = { 0.05f, 0.1f, 0.3f, 0.5f, 0.7f, 0.9f };

        public static DynamicDifficultyModel GetConfig()
        {
            return Spitfire.Common.GetClientProperty("DynamicDifficulty", new DynamicDifficultyModel());
        }
    }
}
