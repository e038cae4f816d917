// Stand-in for the game server's shipped data (client settings, products, exchange rates, boards).
namespace GameServer
{
    internal static class ServerData
    {
        // "ObvoTec" is the ad setup as JSON text: the free-hint video, and interstitials for 3x3 boards
        // (every second level start, 3 minutes apart) and 4x4 boards (two a day); 2x2 boards have none.
        public const string Settings = @"{
  ""DCIsEnabled"": true,
  ""DCMinPack"": 2,
  ""ActiveTheme"": ""None"",
  ""Challenge"": { ""IsEnabled"": true, ""TotalCollectables"": 20, ""ShareReward"": 5, ""CollectableToHintModifier"": 0.5,
                   ""StartDate"": ""2018-01-01T00:00:00"", ""CollectionDate"": ""2030-12-31T00:00:00"", ""CampaignName"": ""daily"" },
  ""doNotDisturbStartHours"": 22, ""doNotDisturbStartMinutes"": 0, ""doNotDisturbEndHours"": 8, ""doNotDisturbEndMinutes"": 0,
  ""AskToEnableNotifications"": { ""Popup"": { ""Enabled"": true, ""Conditions"": [ { ""Identifier"": ""HasVelronoTag"", ""Value"": ""ask_notifications"" } ] },
                                  ""RetryTime"": { ""Type"": ""Custom"", ""Intervals"": [ { ""Days"": 1 } ] } },
  ""StoreBadge"": { ""Label"": ""SALE"" },
  ""ProductConfigs"": { ""wb_hp_l_sale"": { ""Label"": ""{hint_amount} {hint_text} SPECIAL"", ""BadgeConfig"": { ""Label"": ""-40%"", ""BackgroundColor"": ""#FFAD00"" },
    ""OfferConfig"": { ""ReplacementSku"": ""hint_pack_3"", ""SpecialOfferConfig"": { ""Duration"": { ""Hours"": 30 }, ""LocalCacheKey"": ""special_sale_l"",
      ""Enabled"": { ""Enabled"": true, ""Conditions"": [ { ""Identifier"": ""HasVelronoTag"", ""Value"": ""special_sale"" } ] } } } } },
  ""RewardedVideos"": { ""Enabled"": { ""Enabled"": true }, ""Reward"": { ""Value"": 1 }, ""MaxImpressions"": { ""Value"": 3 }, ""CountdownTimer"": { ""Value"": 30 },
                        ""MainButton"": { ""Enabled"": true }, ""PackListButton"": { ""Enabled"": true }, ""LevelListButton"": { ""Enabled"": true }, ""BoardButton"": { ""Enabled"": true } },
  ""ObvoTec"": ""{ \""rewardedVideo\"": { \""placements\"": [ { \""name\"": \""RewardedVideo\"", \""adUnitId\"": \""rewarded-hints\"", \""intervalId\"": \""rewarded\"" } ], \""intervals\"": [ { \""id\"": \""rewarded\"" } ] },"
      + @" \""interstitial\"": { \""placements\"": [ { \""name\"": \""Board3\"", \""adUnitId\"": \""interstitial-small\"", \""intervalId\"": \""small-boards\"" }, { \""name\"": \""Board4\"", \""adUnitId\"": \""interstitial-large\"", \""intervalId\"": \""large-boards\"" } ],"
      + @" \""intervals\"": [ { \""id\"": \""small-boards\"", \""tickDelay\"": 1, \""timeDelay\"": 3 }, { \""id\"": \""large-boards\"", \""maxImpressions\"": 2 } ] } }""
}";

        public const string Products = @"[
  { ""name"": ""hint_pack_1"", ""foreignId"": ""wb_hp_s_sale"",  ""walletAmount"": { ""currency"": ""hints"", ""amount"": 25 } },
  { ""name"": ""hint_pack_2"", ""foreignId"": ""wb_hp_m_sale"",  ""walletAmount"": { ""currency"": ""hints"", ""amount"": 75 } },
  { ""name"": ""hint_pack_3"", ""foreignId"": ""wb_hp_l_sale"",  ""walletAmount"": { ""currency"": ""hints"", ""amount"": 200 } },
  { ""name"": ""hint_pack_4"", ""foreignId"": ""wb_hp_xl_sale"", ""walletAmount"": { ""currency"": ""hints"", ""amount"": 500 } }
]";

        // Units of each currency per euro.
        public const string ExchangeRates = @"{ ""EUR"": 1.0, ""USD"": 1.14, ""GBP"": 0.88, ""SEK"": 10.6, ""DKK"": 7.46, ""NOK"": 9.9,
  ""PLN"": 4.3, ""CHF"": 1.13, ""TRY"": 6.5, ""RUB"": 74.0 }";

        // Square boards, letters row by row; every word is a path of touching tiles (here whole rows,
        // or a row snaking into the next), so each word can still be found after the others dropped.
        // The same boards serve the dynamic level set (with a difficulty) and the daily boards.
        // Languages without boards of their own use the English ones.
        public const string Boards = @"{
  ""en"": [
    { ""board"": ""GOUP"", ""words"": [""GO"", ""UP""], ""difficulty"": 0.05 },
    { ""board"": ""CATDOGSUN"", ""words"": [""CAT"", ""DOG"", ""SUN""], ""difficulty"": 0.1 },
    { ""board"": ""BEDRAMPIG"", ""words"": [""BED"", ""RAM"", ""PIG""], ""difficulty"": 0.15 },
    { ""board"": ""FISHBIRDLAMPROSE"", ""words"": [""FISH"", ""BIRD"", ""LAMP"", ""ROSE""], ""difficulty"": 0.3 },
    { ""board"": ""TREEWOLFCAKEMOON"", ""words"": [""TREE"", ""WOLF"", ""CAKE"", ""MOON""], ""difficulty"": 0.35 },
    { ""board"": ""SANDHCIWELEPTNAH"", ""words"": [""SANDWICH"", ""ELEPHANT""], ""difficulty"": 0.6 }
  ],
  ""de"": [
    { ""board"": ""EISTEEOHR"", ""words"": [""EIS"", ""TEE"", ""OHR""], ""difficulty"": 0.1 },
    { ""board"": ""HAUSBAUMMAUSHUND"", ""words"": [""HAUS"", ""BAUM"", ""MAUS"", ""HUND""], ""difficulty"": 0.3 }
  ]
}";

        public const int DailyBoardCount = 3;
        public const string StampsGivenByLevel = "[1, 1, 2]";
        public const string HintsGivenByStamps = "[5, 10, 20]";
    }
}
