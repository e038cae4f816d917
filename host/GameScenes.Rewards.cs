using System.Reflection;
using Syreza;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hints and ads (the header's video button and the AdManager with its alert are in the main
/// scene): the hint button, hints for a completed pack, shaking for hints and interstitials
/// between levels, wired as the scene's events and assets would be.
/// </summary>
public static partial class GameScenes
{
    static void BuildRewards(WBViewController packCompleted)
    {
        // The hint button of the game screen carries the balance.
        var game = Object.FindObjectOfType<WBGameController>();
        Object.FindObjectOfType<HintAmountController>().gameObject.AddComponent<Button>().onClick.AddListener(game.UseHint);

        // A pack completed for the first time is worth hints.
        var amount = ScriptableObject.CreateInstance<IntValue>();
        Wire(amount, "_value", 5);
        var reason = ScriptableObject.CreateInstance<StringValue>();
        Wire(reason, "_value", DepositHintsRequest.PACK_COMPLETE);
        var packHints = ScriptableObject.CreateInstance<HintData>();
        Wire(packHints, "m_amount", amount);
        Wire(packHints, "m_reason", reason);
        var hintHelper = ScriptableObject.CreateInstance<HintHelper>();
        packCompleted.OnShown += () => hintHelper.GiveHints(packHints);

        Build<ShakeManager>("ShakeManager", shake => Wire(shake, "shakeAlertViewPrefab", Prefab<MessageChoiceAlertView>("ShakeAlertView")),
            null, typeof(ShakeDetector));

        // Each level that starts may show the interstitial loaded for its board height, then loads the next.
        var board = Object.FindObjectOfType<BoardController>();
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        FieldInfo rows = typeof(BoardController).GetField("boardRows", Private);
        var boardHeight = ScriptableObject.CreateInstance<MutableIntValue>();
        var adHelper = ScriptableObject.CreateInstance<AdHelper>();
        ((GameEvent)typeof(BoardController).GetField("_onLevelStarted", Private).GetValue(board)).OnRaised.AddListener(() =>
        {
            boardHeight.Set((int)rows.GetValue(board));
            adHelper.TryShowInterstitial(boardHeight);
            adHelper.LoadInterstitial(boardHeight);
        });
    }
}
