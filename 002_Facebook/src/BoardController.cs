/*
 * Turns a level's board string into pooled tile objects laid out in tileParent, while boardGrid
 * keeps a character copy for solution checks. Each frame it watches for a mouse or touch release.
 * Selection runs through TrySelect/SelectTile into selectedTileArray and the game controller's
 * word, and CheckTouchUp has the word judged when the press is released. A correct word sends the
 * selected tiles to their answer tiles, clears their cells and starts DropTiles, which rebuilds
 * tileArray and boardGrid and then raises _onWordFound. InitBoard must run before DisplayBoard or
 * any input, because both read tileArray and the board size it sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Syreza;
using Fenlera;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using PathologicalGames;

public class BoardController : MonoBehaviour {
    public bool nightMode;

    [Tooltip("The transform to attach the board tiles to.")]
    [SerializeField]
    Transform tileParent;

    public GameObject particleSystem;

    TileController[,] tileArray;
    TileController lastSelectedTile;

    /// <summary>
    /// Tiles of the current swipe in the order chosen; lastSelectedTile is its newest entry, or
    /// null when no swipe is in progress.
    /// </summary>
    List<TileController> selectedTileArray;

    int boardColumns;
    int boardRows;

    float tileSize;

    Grid boardGrid;

    // tile sounds
    public AudioClip[] selectionClips;
    public AudioClip successClip;
    public AudioClip successLastClip;

    /// <summary>
    /// Counts consecutive one-letter selections; four in a row show the hint snackbar.
    /// </summary>
    int tapCount;
    int oneWordCount;

    [Tooltip("Do we want to allow the user to undo their last move?")]
    [SerializeField]
    private bool allowUndoLastMove;

    public LevelTimer levelTimer;

    private Level m_levelData;

    private readonly List<Collectable> m_foundCollectables = new List<Collectable>();

    [SerializeField]
    private CollectableButton m_collectableButton;

    [SerializeField]
    private CollectableItem m_collectableItemPrefab;

    [SerializeField]
    [Tooltip("Triggered when the first level of the first pack is loaded")]
    private GameEvent _onFirstLevelFirstPackLoaded;

    [SerializeField]
    [Tooltip("Triggered when any multiple word board is loaded")]
    private GameEvent _onMultipleWordBoardLoaded;

    [Tooltip("Triggered whenever two tiles or more are swiped")]
    [SerializeField]
    private GameEvent _onTileSwiped;

    [SerializeField]
    private GameEvent _onWordFound;

    [SerializeField]
    private GameEvent _onLevelStarted;

    public WBGameController gameController { get; private set; }

    public int AverageBoardSize {
        get {
            // Mean of rows and columns, rounded; 5 rows and 6 columns give 5.5, which becomes 6.
            return Mathf.RoundToInt((boardRows + boardColumns) * 0.5f);
        }
    }

    void Awake() {
    }

    void Start() {
        gameController = GetComponentInParent<WBGameController>();
        oneWordCount = 0;
    }

    void Update() {
        CheckTouchUp();
    }

    void OnDisable() {
        CancelInvoke();
    }

    public bool HasPossibleSolution(string[] words) {
        // True as soon as any word is found in boardGrid; an empty array gives false.
        foreach (var word in words) {
            if (boardGrid.ContainsSequence(word)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// PlayAudio uses the first idle source, so up to three clips can overlap.
    /// </summary>
    [SerializeField] AudioSource[] audioSources = new AudioSource[3];

    public void InitBoard(Level level) {
        Fabric.Answers.Answers.LogLevelStart("Pack " + gameController.CurrentPackId, new Dictionary<string, object> {
            { "Level", gameController.CurrentLevelId }
        });

        m_levelData = level;

        boardColumns = level.Width;
        boardRows = level.Height;

        tapCount = 0;

        RemoveExistingTiles();

        // Count of letter cells per row and column, used to find the bounding box of the letters;
        // "_" and "?" are empty cells.
        int[] rows = new int[boardRows];
        int[] columns = new int[boardColumns];

        for (int column = 0; column < boardColumns; column++) {
            for (int row = 0; row < boardRows; row++) {
                // The board string is row-major, with row 0 first; at 5 columns, cell (2,1) is
                // character 7.
                string letterToSpawn = level.BoardString.Substring((row * boardColumns) + column, 1);

                if (letterToSpawn != "_" && letterToSpawn != "?") {
                    columns[column]++;
                    rows[row]++;
                }
            }
        }

        int x1 = 0;
        int y1 = 0;

        int x2 = boardColumns - 1;
        int y2 = boardRows - 1;

        // Trims empty outer rows and columns; with 5 columns and letters only in columns 1..3, x1
        // = 1, x2 = 3 and columnsUsed = 3.
        while (x1 < boardColumns && columns[x1] == 0) {
            x1++;
        }
        while (y1 < boardRows && rows[y1] == 0) {
            y1++;
        }
        while (x2 > 0 && columns[x2] == 0) {
            x2--;
        }
        while (y2 > 0 && rows[y2] == 0) {
            y2--;
        }

        int columnsUsed = x2 - x1 + 1;
        int rowsUsed = y2 - y1 + 1;

        // The Grid is rebuilt only when the size changes; otherwise it is reset and refilled
        // below.
        if (boardGrid == null || boardGrid.width != boardColumns || boardGrid.height != boardRows) {
            boardGrid = new Grid(boardColumns, boardRows);
        } else {
            boardGrid.Reset();
        }

        Vector2 tileParentSize = ((RectTransform)tileParent).GetRealSizeForRectTransform();

        float maxTileWidth = tileParentSize.x * (1f / columnsUsed);
        float maxTileHeight = tileParentSize.y * (1f / rowsUsed);

        // Largest square tile that fits both ways. With a 600x400 parent, 4 columns and 2 rows
        // used: min(150, 200) = 150, startX = 0 and startY = -(400-300)/2 = -50, so the letters
        // are centred vertically.
        tileSize = Mathf.Min(maxTileWidth, maxTileHeight);

        float startX = (tileParentSize.x - (tileSize * columnsUsed)) * 0.5f;
        float startY = -(tileParentSize.y - (tileSize * rowsUsed)) * 0.5f;

        tileArray = new TileController[boardColumns, boardRows];
        selectedTileArray = new List<TileController>();

        bool shouldChangeToUpper = Singleton<Localization>.Instance.language.value != "el";

        for (int column = 0; column < boardColumns; column++) {
            for (int row = 0; row < boardRows; row++) {
                string letterToSpawn = level.BoardString.Substring((row * boardColumns) + column, 1);

                // The grid stores the letter as given in the string, before any upper-casing.
                this.boardGrid[column, row] = letterToSpawn.ToCharArray()[0];

                if (letterToSpawn != "_" && letterToSpawn != "?") {
                    GameObject tileObject = Singleton<PoolHelper>.Instance.SpawnTile();

                    TileController tile = tileObject.GetComponent<TileController>();
                    tile.SetSelected(false);
                    tile.found = false;

                    tile.board = this;
                    tile.row = row;
                    tile.column = column;
                    tile.origRow = row;
                    tile.origColumn = column;

                    tile.ApplyTheme(level.IsChallenge() ? Singleton<CampaignManager>.Instance.CampaignTheme() : Singleton<CampaignManager>.Instance.DefaultTheme());

                    RectTransform rect = (RectTransform)tileObject.transform;

                    rect.SetParent(tileParent, false);
                    // Row grows downward, since y subtracts row, and columns and rows are offset
                    // by x1 and y1 so the trimmed box starts at the corner; the half tile puts the
                    // pivot at the cell centre.
                    rect.localPosition = new Vector3(startX + (column - x1) * tileSize + tileSize / 2f, startY + -(row - y1) * tileSize - tileSize / 2f, 0);
                    tile.size = tileSize;
                    // 95% of the scale that fills a cell, which leaves a gap between tiles.
                    tile.origScale = tileSize / rect.sizeDelta.x * 0.95f;

                    // Tiles stay invisible until DisplayBoard animates them in.
                    rect.localScale = Vector3.zero;

                    // Letters are upper-cased unless the language value is "el".
                    if (shouldChangeToUpper) {
                        letterToSpawn = letterToSpawn.ToUpper();
                    }
                    Text letterText = tileObject.GetComponentInChildren<Text>();
                    letterText.text = letterToSpawn;

                    tile.letter = letterToSpawn;

                    tileArray[column, row] = tile;
                }
            }
        }

        m_foundCollectables.Clear();
        m_collectableButton.TextController.UpdateStampsFromProgress();
        m_collectableButton.gameObject.CustomActivate(level.IsChallenge() && !Singleton<ChallengeManager>.Instance.HasReachedStampsCap());

        // Levels has been initialised
        if (_onLevelStarted != null) {
            _onLevelStarted.Raise();
        }
    }

    public void DisplayBoard() {
        float allTileDuration = 0.8f;

        // Staggers the tiles over half the total time; a 4x4 board gives 0.8/16*0.5 = 0.025, so
        // the 16th tile starts at 0.2 + 0.4 = 0.6. Only cells with a tile advance the delay.
        float delayIncrement = allTileDuration / (boardColumns * boardRows) * 0.5f;

        float delay = 0.2f;

        for (int column = 0; column < boardColumns; column++) {
            for (int row = 0; row < boardRows; row++) {
                TileController tile = tileArray[column, row];

                if (tile != null) {
                    delay += delayIncrement;
                    tile.AnimateInit(delay);
                }
            }
        }

        // The board-loaded events fire once the whole entrance time has passed.
        this.Invoke(OnBoardDisplayed, allTileDuration);
    }

    private void OnBoardDisplayed() {
        if (m_levelData != null) {
            if (m_levelData.IsFirstLevelInFirstPack) {
                _onFirstLevelFirstPackLoaded.Raise();
            }

            if (m_levelData.GetWordCount() >= 2) {
                _onMultipleWordBoardLoaded.Raise();
            }
        }
    }

    /// <summary>
    /// Called when the player releases the mouse over a tile
    /// </summary>
    void CheckTouchUp() {
        // Only a release that ends a swipe counts; lastSelectedTile is null when nothing was
        // selected.
        if (lastSelectedTile != null && Input.GetMouseButtonUp(0)) {
            bool correct = gameController.CheckWord();

            if (correct) {
                bool lastWord = gameController.HasCompletedLevel();

                // Runs before UnselectAll empties selectedTileArray, which it reads.
                CheckForCollectables();

                PlayAudio(lastWord ? successLastClip : successClip);
                // This coroutine runs up to its first yield at once, so the found tiles leave
                // tileArray before UnselectAll2 walks it, and only the remaining tiles are
                // deselected there.
                AnimateSelectedTilesToAnswer();
            }

            // Any selection longer than one letter, correct or not, ends a run of single taps.
            if (!correct && gameController.wordSelectionString.Length > 1) {
                tapCount = 0;

                if (!correct && gameController.wordSelectionString.Length == 6 && gameController.answerController.WordCount == 2
                    && Singleton<UserProperties>.Instance.playerProgress.GetCurrentPack() == 1) {
                    // Counts wrong six-letter selections on two-word boards in pack 1 and wraps
                    // back to 0 on reaching 2.
                    oneWordCount += 1;
                    if (oneWordCount == 2) {
                        oneWordCount = 0;
                    }
                } else {
                    oneWordCount = 0;
                }
            } else if (gameController.wordSelectionString.Length == 1) {
                tapCount += 1;
                if (tapCount >= 4) {
                    SnackbarData snack = new SnackbarData() {
                        message = Singleton<Localization>.Instance.GetUpperCaseString("intro_2h"),
                        type = SnackbarType.Info
                    };
                    Singleton<SnackbarManager>.Instance.Show(snack);
                    Singleton<UserProperties>.Instance.TutorialDuringGameShown = true;
                    tapCount = 0;
                }
            } else {
                tapCount = 0;
            }

            UnselectAll();
        }
    }

    void CheckForCollectables() {
        if (m_levelData.HasCollectables() && !Singleton<ChallengeManager>.Instance.HasReachedStampsCap()) {
            List<Collectable> foundCollectables = GetFoundCollectables();

            if (foundCollectables.Count > 0) {
                m_foundCollectables.AddRange(foundCollectables);
                AnimateCollectables(foundCollectables);
            }
        }
    }

    List<Collectable> GetFoundCollectables() {
        List<Collectable> foundCollectables = new List<Collectable>();

        for (int i = 0; i < selectedTileArray.Count; i++) {
            // Collectables are looked up by the level's original cell, not by where dropping has
            // since moved the tile.
            int row = selectedTileArray[i].origRow;
            int column = selectedTileArray[i].origColumn;

            Collectable collectable = m_levelData.GetCollectable(column, row);

            // Skips collectables already found on this board, so each one is awarded at most once.
            if (collectable != null && !m_foundCollectables.Contains(collectable)) {
                foundCollectables.Add(collectable);
            }
        }

        return foundCollectables;
    }

    public void TrySelect(TileController tile) {

        if (allowUndoLastMove) {
            // With undo on, moving back onto the second-to-last tile takes the last one off; that
            // tile then becomes the newest.
            if (IsPreviouslySelected(tile)) {
                UnSelectLast();
                lastSelectedTile = tile;
                return;
            }
        }

        if (tile.selected) {
            return; // Is participating in this selection
        }

        if (lastSelectedTile != null) {
            int rowDiff = tile.row - lastSelectedTile.row;
            int colDiff = tile.column - lastSelectedTile.column;
            // Only the eight neighbours of the newest tile are accepted: from (row 2, col 3),
            // (3,4) is taken and (2,5) is ignored.
            if (rowDiff < 2 && rowDiff > -2 && colDiff < 2 && colDiff > -2) {
                SelectTile(tile);
            }
        } else {
            SelectTile(tile);
        }
    }

    bool IsPreviouslySelected(TileController tile) {
        if (selectedTileArray.Count > 1) {
            // Needs at least two tiles; the second-to-last is the one just before the current end.
            return tile == selectedTileArray[selectedTileArray.Count - 2];
        }
        return false;
    }

    void UnSelectLast() {
        if (selectedTileArray.Count > 0) {
            TileController tc = selectedTileArray.Last();
            tc.SetSelected(false);
            selectedTileArray.Remove(tc);
            gameController.RemoveLastLetter();

            // The count after removal picks the clip, so the tone matches the selection that is
            // now at the end.
            PlayAudio(selectionClips[Mathf.Min(selectedTileArray.Count, selectionClips.Length - 1)]);
        }
    }

    void SelectTile(TileController tile) {
        tile.SetSelected(true);
        lastSelectedTile = tile;
        gameController.AddLetterToWord(tile.letter);

        // The count before adding picks the clip, so the first tile plays clip 0; with 3 clips the
        // fifth tile gets min(4, 2) = 2.
        PlayAudio(selectionClips[Mathf.Min(selectedTileArray.Count, selectionClips.Length - 1)]);

        selectedTileArray.Add(tile);

        // Two tiles or more have been swiped
        if (selectedTileArray.Count >= 2) {
            _onTileSwiped.Raise();
        }
    }

    /// <summary>
    /// Unselects all tiles, used after an answer is done.
    /// </summary>
    public void UnselectAll() {
        StartCoroutine(UnselectAll2());
    }

    IEnumerator UnselectAll2() {
        // Only multi-letter selections make the tiles shake when they are released.
        bool shake = gameController.wordSelectionString.Length > 1;

        for (int column = 0; column < boardColumns; column++) {
            for (int row = 0; row < boardRows; row++) {
                // A failing tile is logged and the loop moves on, so the state below is still
                // cleared.
                try {
                    TileController tile = tileArray[column, row];
                    if (tile != null) {
                        tile.SetSelected(false, shake);
                        selectedTileArray.Remove(tile);
                    }
                } catch (Exception e) {
                    Debug.LogException(e);
                }
            }
        }
        lastSelectedTile = null;
        selectedTileArray.Clear();
        gameController.ClearWord();

        yield return new WaitForSeconds(TileController.shakeEffectDuration + 5f); // low FPS fallback: raise some minimum duration
    }

    void AnimateCollectables(List<Collectable> foundCollectables) {
        for (int i = 0; i < foundCollectables.Count; i++) {
            // Instantiate a collectable item
            InstantiateCollectableItem(foundCollectables[i]);
        }
    }

    void InstantiateCollectableItem(Collectable collectable) {
        CollectableItem item = Instantiate(m_collectableItemPrefab);
        item.transform.SetParent(tileParent, false);
        // Drawn above the tiles; it starts at the tile at the collectable's original cell, or at
        // the parent's origin if no selected tile matches.
        item.GetComponent<RectTransform>().SetAsLastSibling();

        Vector3 startPos = Vector3.zero;

        TileController tile = selectedTileArray.Find(x => x.origRow == collectable.m_yPos && x.origColumn == collectable.m_xPos);

        if (tile != null) {
            startPos = tile.transform.localPosition;
        }

        item.transform.localPosition = startPos;
        // The stamp counter is updated only when the item arrives at the button.
        item.Animate(m_collectableButton.transform.position, () => {
            m_collectableButton.TextController.AddCachedStampAndUpdate();
            m_collectableButton.ShowCollectEffect();
        });
    }

    public void AnimateSelectedTilesToAnswer() {
        StartCoroutine(AnimateSelectedTilesToAnswer2());
    }

    IEnumerator AnimateSelectedTilesToAnswer2() {
        float delay = 0;
        float delayIncrement = 0.025f;

        int tilesAnimated = 0;
        Vector3 firstTile = new Vector3(float.MaxValue, 0, -10);
        Vector3 lastTile = new Vector3(float.MinValue, 0, -10);

        int nrOfSelectedTiles = 0;
        for (int column = 0; column < boardColumns; column++) {
            for (int row = 0; row < boardRows; row++) {
                TileController tile = tileArray[column, row];
                if (tile != null && tile.selected) {
                    nrOfSelectedTiles++;
                }
            }
        }
        // Spreads the answer delays over 0.075 s, so delayIncrement times the count is always
        // 0.075; 5 tiles give 0.015 each.
        delayIncrement = 0.075f / nrOfSelectedTiles;
        for (int column = 0; column < boardColumns; column++) {
            for (int row = 0; row < boardRows; row++) {
                TileController tile = tileArray[column, row];
                if (tile != null && tile.selected) {
                    tile.found = true;
                    tilesAnimated++;

                    delay += delayIncrement;

                    tile.transform.SetAsLastSibling();

                    Transform answerTileTransform = gameController.GetAnswerTileTransformForLetter(tile.letter);

                    if (answerTileTransform == null) {
                        Debug.LogError("answerTileTransform == null");
                    }
                    firstTile.x = Mathf.Min(firstTile.x, answerTileTransform.position.x);
                    firstTile.y = answerTileTransform.position.y;
                    lastTile.x = Mathf.Max(lastTile.x, answerTileTransform.position.x);
                    lastTile.y = answerTileTransform.position.y;
                    try {
                        // The answer tile's name is read as its index in the word, and this
                        // replaces the running delay; a name of "3" with 5 tiles gives 0.045, then
                        // 0.08 more.
                        delay = int.Parse(answerTileTransform.name) * delayIncrement;
                    } catch (NullReferenceException ex) {
                        Debug.Log("Failed to get letter index value for answerTile" + ex.Message);
                        delay = 0;
                    }
                    tile.AnimateToAnswerTile(delay + 0.08f, answerTileTransform, delayIncrement * nrOfSelectedTiles);

                    // Clearing the cell in both tileArray and boardGrid is what lets DropTiles see
                    // the gap.
                    tileArray[column, row] = null;
                    boardGrid[column, row] = '_';

                    // Particles start 0.47 + 0.075 s later, and each later tile keeps them 0.1 s
                    // longer.
                    StartCoroutine(AnimateParticles(0.47f + delayIncrement * nrOfSelectedTiles, tile, 0.1f * tilesAnimated + 0.5f));
                }
            }
        }

        yield return new WaitForSeconds(0.08f);

        // Drops begin once all tiles have reached their answer tiles: 0.075 plus the animation
        // duration.
        float dropDelay = tilesAnimated * delayIncrement + TileController.animateToAnswerDuration;
        StartCoroutine(DropTiles(dropDelay));

        yield return new WaitForSeconds(TileController.animateToAnswerDuration + 5f); // low FPS fallback: raise some minimum duration
    }

    /// <summary>
    /// The particles follow the tile. After Stop, the wait of one start lifetime lets the live
    /// particles fade before the object goes back to its pool.
    /// </summary>
    IEnumerator AnimateParticles(float delay, TileController tile, float duration) {
        yield return new WaitForSeconds(delay);
        // Parented to the tile so the particles follow it while it flies.
        var handle = PoolManager.Pools["WordParticles"].Spawn(particleSystem, tile.transform.position, Quaternion.identity);
        GameObject particleSystemInstance = handle.gameObject;
        particleSystemInstance.transform.SetParent(tile.transform);

        var particles = particleSystemInstance.GetComponent<ParticleSystem>();
        var module = particles.main;
        // Colour matches the theme the tiles were given in InitBoard.
        module.startColor = new ParticleSystem.MinMaxGradient((m_levelData.IsChallenge())
            ? Singleton<CampaignManager>.Instance.CampaignTheme().ParticlesColor
            : Singleton<CampaignManager>.Instance.DefaultTheme().ParticlesColor);
        particles.Play();
        yield return new WaitForSeconds(duration);
        particles.Stop();
        yield return new WaitForSeconds(module.startLifetimeMultiplier);
        PoolManager.Pools["WordParticles"].Despawn(handle);
    }

    /// <summary>
    /// Drops the tiles, making a gap in the top of the board.
    /// </summary>
    IEnumerator DropTiles(float time) {
        yield return new WaitForSeconds(time);

        // Loop all columns and all rows.
        for (int column = 0; column < boardColumns; column++) {
            for (int row = 0; row < boardRows; row++) {
                if (tileArray[column, row] != null) {
                    int tilesToDropDown = 0;

                    // Counts empty cells below this tile in its column, since row grows downward.
                    // In a 4-row column with tiles at rows 0, 1 and 3, rows 0 and 1 drop by 1 and
                    // row 3 stays, leaving the gap at row 0.
                    for (int nextRow = row + 1; nextRow < boardRows; nextRow++) {
                        if (tileArray[column, nextRow] == null) {
                            tilesToDropDown++;
                        }
                    }
                    if (tilesToDropDown > 0) {
                        DropTile(row, column, tilesToDropDown);
                    }
                }
            }
        }
        // Runs straight after the drops start, so each tile's own column and row must already give
        // its landing cell.
        UpdateTileArray();

        yield return new WaitForSeconds(0.6f); // low FPS fallback: raise some minimum duration
        _onWordFound.Raise();
    }

    void DropTile(int row, int column, int amount) {
        TileController tile = tileArray[column, row];
        tile.AnimateDrop(amount);
    }

    void UpdateTileArray() {
        TileController[,] newTileArray = new TileController[boardColumns, boardRows];
        // boardGrid gets the lower-case letters of the tiles still present; cells without a tile
        // stay as Reset leaves them.
        boardGrid.Reset();

        for (int column = 0; column < boardColumns; column++) {
            for (int row = 0; row < boardRows; row++) {
                TileController tile = tileArray[column, row];
                if (tile != null) {
                    newTileArray[tile.column, tile.row] = tile;
                    boardGrid[tile.column, tile.row] = tile.letter.ToLower().ToCharArray()[0];
                }
            }
        }
        tileArray = newTileArray;
    }

    public void RemoveExistingTiles() {
        // A copy is created avoid loop modification issues.
        List<GameObject> listOfChildren = new List<GameObject>();

        foreach (Transform child in tileParent) {
            listOfChildren.Add(child.gameObject);
        }

        SpawnPool pool = PoolManager.Pools["Tiles"];
        foreach (GameObject child in listOfChildren) {
            // Only tiles spawned by the "Tiles" pool are despawned; other children, such as
            // collectable items, stay attached.
            if (pool.IsSpawned(child.transform)) {
                pool.Despawn(child.transform);
            }
        }
    }

    void PlayAudio(AudioClip clip) {
        foreach (var audioSource in audioSources) {
            // Uses the first idle source; if all are busy, the clip is dropped.
            if (audioSource.isPlaying) {
                continue;
            }
            audioSource.clip = clip;
            audioSource.Play();
            break;
        }
    }
}
