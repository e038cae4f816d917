// Stand-in for the game server's shipped data (client settings, products, exchange rates, boards).
namespace GameServer
{
    internal static class ServerData
    {
        public const string Settings = @"{
  ""DCIsEnabled"": true,
  ""DCMinPack"": 2,
  ""ActiveTheme"": ""None"",
  ""Challenge"": { ""IsEnabled"": true, ""TotalCollectables"": 20, ""ShareReward"": 5, ""CollectableToHintModifier"": 0.5,
                   ""StartDate"": ""2018-01-01T00:00:00"", ""CollectionDate"": ""2030-12-31T00:00:00"", ""CampaignName"": ""daily"" },
  ""doNotDisturbStartHours"": 22, ""doNotDisturbStartMinutes"": 0, ""doNotDisturbEndHours"": 8, ""doNotDisturbEndMinutes"": 0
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
