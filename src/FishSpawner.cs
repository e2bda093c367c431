/*
 * Spawns and tracks the fish GameObjects of a dive: at start it clones each table fish id that the
 * current depth allows, either fresh or rebuilt from saved per-slot states, plus up to three
 * special fish held in their own fields. Coroutines spread the table clones over frames, adding
 * one instance per frame to the common, rare or epic list, and each of them ends in SetGold, which
 * may turn one or two instances of that id golden. CloneFishAfterTotal and
 * CloneFishAfterUpdateDeep spawn more fish later, and the Fish* methods at the end forward
 * movement commands to every live instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//生魚產生器
public class FishSpawner : SingletonMono<FishSpawner> {
    /// <summary>
    /// Every clone comes from this prefab, and CloneFishObject uses its FishObject component
    /// without a null check, so the prefab must carry that component.
    /// </summary>
    public GameObject PrefabFish;
    /// <summary>
    /// The three special fish are kept outside the rank lists; a non-null field is what stops a
    /// second special clone of the same kind.
    /// </summary>
    private FishObject FishObjectCloneSpecialFish3 = null; //鮟鱇魚
    private FishObject FishObjectCloneSpecialSeaTurtle = null; //海龜
    private FishObject FishObjectCloneSpecialTreasure = null; //寶箱
    /// <summary>
    /// Filled from the fish table's id list in Start; the awake, total and depth clone passes all
    /// iterate over it.
    /// </summary>
    private List<string> ListFish = new List<string>();
    /// <summary>
    /// These rank lists are filled by coroutines across several frames, so for a while after a
    /// clone pass starts they hold only part of the fish.
    /// </summary>
    public List<FishObject> FishObjectsCommon = new List<FishObject>();
    public List<FishObject> FishObjectsRare = new List<FishObject>();
    public List<FishObject> FishObjectsEpic = new List<FishObject>();

    /// <summary>
    /// Seeds Unity's Random with the current millisecond (0 to 999) before any golden rolls run,
    /// then loads the ids and starts the first clone pass.
    /// </summary>
    private void Start() {
        Random.InitState(System.DateTime.Now.Millisecond);
        ListFish = SingletonTable<FishTable, FishData>.Instance.ListID;

        //複製漁類
        CloneFishAwake();
    }
    //甦醒時複製漁類
    private void CloneFishAwake() {
        // One coroutine is started per id and all of them run side by side, each adding at most
        // one fish per frame.
        for (int i = 0; i < ListFish.Count; i++) {
            // The flag picks between a fresh spawn of every slot and a rebuild that follows the
            // saved per-slot states of rare and epic fish.
            if (PlayerPrefsManager.IsNewData) {
                StartCoroutine(CloneFishAwakeNewGame(ListFish[i]));
            } else {
                StartCoroutine(CloneFishAwakeOldGame(ListFish[i]));
            }
        }
        // The special fish are cloned right away, so they exist before any table fish the
        // coroutines add in later frames.
        CloneSpecialFish3();
        CloneSpecialSeaTurtle();
        CloneSpecialTreasure();
    }
    //複製漁類，在產生新生魚之後
    public void CloneFishAfterTotal(List<string> needCloneID) {
        for (int i = 0; i < FishObjectsCommon.Count; i++) {
            if (FishObjectsCommon[i] != null) {
                if (needCloneID.Contains(FishObjectsCommon[i].ID)) {
                    Destroy(FishObjectsCommon[i].gameObject);
                    // Nulling the slot instead of removing it keeps the index loop valid; the
                    // RemoveAll calls below drop these slots afterwards.
                    FishObjectsCommon[i] = null;
                }
            }
        }
        for (int i = 0; i < needCloneID.Count; i++) {
            // SetCD does nothing for ids of Rank.平民, so only rare and epic ids in the list are
            // affected here.
            SetCD(needCloneID[i]);
        }
        // With Unity's overloaded ==, these filters also drop entries whose GameObject was
        // destroyed elsewhere, not only the slots nulled above.
        FishObjectsCommon.RemoveAll(fishObject => fishObject == null);
        FishObjectsRare.RemoveAll(fishObject => fishObject == null);
        FishObjectsEpic.RemoveAll(fishObject => fishObject == null);

        for (int i = 0; i < needCloneID.Count; i++) {
            // Only common ids from the list are recloned here; rare and epic ones are handled by
            // the depth-filtered loop below.
            if (SingletonTable<FishTable, FishData>.Instance.Rank(needCloneID[i]) == (int)Rank.平民) {
                StartCoroutine(CloneFishAfterTotalCoroutine(needCloneID[i]));
            }
        }
        for (int i = 0; i < ListFish.Count; i++) {

            // Unlike the awake path there is no 10 m tolerance: with DeepMin 100, a depth of 95 is
            // skipped here.
            if (SingletonTable<FishTable, FishData>.Instance.Rank(ListFish[i]) != (int)Rank.平民 && SingletonMono<GameSystem>.Instance.Deep >= SingletonTable<FishTable, FishData>.Instance.DeepMin(ListFish[i])) {
                StartCoroutine(CloneFishAfterTotalCoroutine(ListFish[i]));
            }
        }
    }
    //複製漁類，在潛水深度更新之後
    public void CloneFishAfterUpdateDeep(uint oldDeep, uint newDeep) {
        for (int i = 0; i < ListFish.Count; i++) {
            float minDeep = SingletonTable<FishTable, FishData>.Instance.DeepMin(ListFish[i]);
            //將生魚最小高度在此次潛水時顯現的生魚複製出來
            if (minDeep > oldDeep && minDeep <= newDeep) {
                StartCoroutine(CloneFishAfterUpdateDeepCoroutine(ListFish[i]));
            }
        }
        // The treasure check runs after each depth update because its 250 m gate can first be met
        // here.
        CloneSpecialTreasure();
    }
    //複製特殊魚種3:鮟鱇魚    
    private void CloneSpecialFish3() {
        // The special Fish3 is a golden clone that is made only while IsOpenGoldenFish3 is false.
        if (Singleton<PlayerDataSystem>.Instance.IsOpenGoldenFish3) {
            return;
        }
        if (FishObjectCloneSpecialFish3 != null) {
            return;
        }
        FishObjectCloneSpecialFish3 = CloneFishObject("Fish3", -1, 65f);
        FishObjectCloneSpecialFish3.SetGolden();
    }
    //複製特殊魚種18:海龜
    private void CloneSpecialSeaTurtle() {
        // The special turtle is cloned only while IsOpenGolden is false, and
        // CloneFishAfterTotalCoroutine and CloneFishAfterUpdateDeepCoroutine clone a table Fish18
        // only when it is true, so those paths never both produce one.
        if (Singleton<PlayerDataSystem>.Instance.IsOpenGolden) {
            return;
        }
        if (FishObjectCloneSpecialSeaTurtle != null) {
            return;
        }
        FishObjectCloneSpecialSeaTurtle = CloneFishObject("Fish18", -1, 125f);
    }
    //複製特殊魚種37:寶箱
    private void CloneSpecialTreasure() {
        // Skipped only when both flags hold: all fish collected and Fish37 itself among them.
        if (Singleton<PlayerDataSystem>.Instance.IsOpenDoubleClick) {  //收集全魚類
            if (Singleton<PlayerDataSystem>.Instance.GetHaveFishList().Contains("Fish37")) {  //已收集寶藏
                return;
            }
        }
        //深度在 250 m之上
        if (SingletonMono<GameSystem>.Instance.Deep < 250) {
            return;
        }
        if (FishObjectCloneSpecialTreasure != null) {
            return;
        }
        // The third argument is the clone depth handed to SetDataSpecial; table clones leave it at
        // 0.
        FishObjectCloneSpecialTreasure = CloneFishObject("Fish37", -1, 200f);
    }
    //複製增加的一般魚
    public void CloneAddOneCommon() {
        // Adds one more common fish per common id, in the slot after its MaxCount ones.
        List<string> commonFish = SingletonTable<FishTable, FishData>.Instance.ListID.FindAll(id => SingletonTable<FishTable, FishData>.Instance.Rank(id) == (int)Rank.平民);
        // No depth check is made here, so each common id gets its extra fish even when its minimum
        // depth is not reached yet.
        for (int i = 0; i < commonFish.Count; i++) {
            FishObjectsCommon.Add(CloneFishObject(commonFish[i], SingletonTable<FishTable, FishData>.Instance.MaxCount(commonFish[i])));
        }
    }






    //1.以下複製跟金魚是否出現無關
    IEnumerator CloneFishAwakeNewGame(string id) {
        // Logged at the end only as a timing aid; the delay spans every frame the coroutine
        // yields.
        float startTime = Time.time;
        // Allows 10 m of slack: with DeepMin 100, a depth of 90 passes (90 < 90 is false) and 89
        // exits.
        if (SingletonMono<GameSystem>.Instance.Deep < SingletonTable<FishTable, FishData>.Instance.DeepMin(id) - 10) { //10是允許誤差
            yield break;
        }
        for (int j = 0; j < SingletonTable<FishTable, FishData>.Instance.MaxCount(id); j++) {
            // An id whose rank matches no case clones nothing, yet still waits one frame per slot.
            switch (SingletonTable<FishTable, FishData>.Instance.Rank(id)) {
                case (int)Rank.平民:
                    FishObjectsCommon.Add(CloneFishObject(id, j));
                    break;
                case (int)Rank.稀有:
                    FishObjectsRare.Add(CloneFishObject(id, j));
                    break;
                case (int)Rank.史詩:
                    FishObjectsEpic.Add(CloneFishObject(id, j));
                    break;
            }
            // Waiting one frame per clone spreads the Instantiate calls over frames.
            yield return null;
        }
        // Yielding the SetGold enumerator runs it as a nested coroutine, so the timing log below
        // waits for its retry frames too.
        yield return SetGold(id, SingletonTable<FishTable, FishData>.Instance.Rank(id));
        Debug.LogFormat("Cost time:{0}s", Time.time - startTime);
    }
    IEnumerator CloneFishAwakeOldGame(string id) {
        float startTime = Time.time;
        if (SingletonMono<GameSystem>.Instance.Deep < SingletonTable<FishTable, FishData>.Instance.DeepMin(id) - 10) { //10是允許誤差
            yield break;
        }
        if (SingletonTable<FishTable, FishData>.Instance.Rank(id) == (int)Rank.平民) {
            int count = SingletonTable<FishTable, FishData>.Instance.MaxCount(id);
            // The extra common slot matches the one CloneAddOneCommon adds, so saved games rebuild
            // it at startup.
            if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage5) {
                count++;
            }
            for (int j = 0; j < count; j++) {
                FishObjectsCommon.Add(CloneFishObject(id, j));
                yield return null;
            }
            yield return SetGold(id, (byte)Rank.平民);
        } else if (SingletonTable<FishTable, FishData>.Instance.Rank(id) == (int)Rank.稀有) {
            // The indexer needs a save entry for every rare id in the table.
            FishObjectSave saveData = Singleton<PlayerDataSystem>.Instance.GetFishObjectRareSave()[id];
            int countNow = 0;
            int countMax = SingletonTable<FishTable, FishData>.Instance.AppearCount(id);
            for (int j = 0; j < saveData.State.Count; j++) {
                // A thrown-out slot comes back only once the cooldown is over and at most
                // AppearCount of them per pass; jump and golden slots always come back and do not
                // count toward that cap. Example: states throwOut, throwOut, jump, throwOut with
                // AppearCount 2 and cooldown over rebuild slots 0, 1 and 2 and skip slot 3.
                if (saveData.State[j] == (int)FishGetState.throwOut) {
                    if (saveData.IsCD_Finish()) {
                        if (countNow < countMax) {
                            FishObjectsRare.Add(CloneFishObject(id, j));
                            countNow++;
                        }
                    }
                } else if (saveData.State[j] == (int)FishGetState.jump) {
                    FishObjectsRare.Add(CloneFishObject(id, j));
                }
                // A golden slot is rebuilt and forced golden at once, with no roll against the
                // rate.
                if (saveData.State[j] == (int)FishGetState.golden) {
                    FishObjectsRare.Add(CloneFishObject(id, j));
                    FishObjectsRare[FishObjectsRare.Count - 1].SetGolden();
                }
                yield return null;
            }
            if (saveData.IsCD_Finish()) {
                yield return SetGold(id, (byte)Rank.稀有);
            }
            // When fewer than AppearCount thrown-out fish returned, including when the cooldown
            // was still running, a new rare cooldown is set unless RareFull reports the id full.
            if (countNow < countMax && !Singleton<PlayerDataSystem>.Instance.RareFull(id)) {
                Singleton<PlayerDataSystem>.Instance.SetRareCD(id);
            }

        } else if (SingletonTable<FishTable, FishData>.Instance.Rank(id) == (int)Rank.史詩) {
            // The epic branch follows the rare rules, but with the epic save, EpicFull and
            // SetEpicCD.
            FishObjectSave saveData = Singleton<PlayerDataSystem>.Instance.GetFishObjectEpicSave()[id];
            int countNow = 0;
            int countMax = SingletonTable<FishTable, FishData>.Instance.AppearCount(id);
            for (int j = 0; j < saveData.State.Count; j++) {
                if (saveData.State[j] == (int)FishGetState.throwOut) {
                    if (saveData.IsCD_Finish()) {
                        if (countNow < countMax) {
                            FishObjectsEpic.Add(CloneFishObject(id, j));
                            countNow++;
                        }
                    }
                } else if (saveData.State[j] == (int)FishGetState.jump) {
                    FishObjectsEpic.Add(CloneFishObject(id, j));
                }
                if (saveData.State[j] == (int)FishGetState.golden) {
                    FishObjectsEpic.Add(CloneFishObject(id, j));
                    FishObjectsEpic[FishObjectsEpic.Count - 1].SetGolden();
                }
                yield return null;
            }
            if (saveData.IsCD_Finish()) {
                yield return SetGold(id, (byte)Rank.史詩);
            }
            if (countNow < countMax && !Singleton<PlayerDataSystem>.Instance.EpicFull(id)) {
                Singleton<PlayerDataSystem>.Instance.SetEpicCD(id);
            }
        }
        Debug.LogFormat("Cost time:{0}s", Time.time - startTime);
    }
    //更新生魚出現深度所複製的協同程序
    IEnumerator CloneFishAfterTotalCoroutine(string id) {

        // The same Fish18 and Fish37 gates open CloneFishAfterUpdateDeepCoroutine.
        if (id == "Fish18") { //海龜
            if (!Singleton<PlayerDataSystem>.Instance.IsOpenGolden) { //未收集全圖鑑                
                yield break;
            }
        }

        if (id == "Fish37") { //寶箱
            // The table treasure is blocked only when the player has neither collected all fish
            // nor owns Fish37 yet.
            if (!Singleton<PlayerDataSystem>.Instance.IsOpenDoubleClick) { //未收集全魚類
                if (!Singleton<PlayerDataSystem>.Instance.GetHaveFishList().Contains("Fish37")) { //未收集寶藏
                    yield break;
                }
            }
        }
        float startTime = Time.time;
        // No depth check is made in this coroutine; CloneFishAfterTotal filters non-common ids by
        // depth before starting it.
        if (SingletonTable<FishTable, FishData>.Instance.Rank(id) == (int)Rank.平民) { //Common                           
            int count = SingletonTable<FishTable, FishData>.Instance.MaxCount(id);
            if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage5) {
                count++;
            }
            for (int j = 0; j < count; j++) {
                FishObjectsCommon.Add(CloneFishObject(id, j));
                yield return null;
            }
            yield return SetGold(id, (byte)Rank.平民);
        } else if (SingletonTable<FishTable, FishData>.Instance.Rank(id) == (int)Rank.稀有) { //Rare
            FishObjectSave saveData = Singleton<PlayerDataSystem>.Instance.GetFishObjectRareSave()[id];
            int countNow = 0;
            int countMax = SingletonTable<FishTable, FishData>.Instance.AppearCount(id);
            // Only thrown-out slots are restored on this path; jump and golden slots are not
            // cloned again here.
            for (int j = 0; j < saveData.State.Count; j++) {
                if (saveData.State[j] == (int)FishGetState.throwOut) {
                    if (saveData.IsCD_Finish()) {
                        if (countNow < countMax) {
                            FishObjectsRare.Add(CloneFishObject(id, j));
                            countNow++;
                        }
                    }
                }
            }
            // Golden rolls for rare and epic ids wait for the cooldown, so an id still cooling
            // gets no golden instance from this pass.
            if (saveData.IsCD_Finish()) {
                yield return SetGold(id, (byte)Rank.稀有);
            }
            if (countNow < countMax && !Singleton<PlayerDataSystem>.Instance.RareFull(id)) {
                Singleton<PlayerDataSystem>.Instance.SetRareCD(id);
            }
        } else if (SingletonTable<FishTable, FishData>.Instance.Rank(id) == (int)Rank.史詩) { //Epic
            FishObjectSave saveData = Singleton<PlayerDataSystem>.Instance.GetFishObjectEpicSave()[id];
            int countNow = 0;
            int countMax = SingletonTable<FishTable, FishData>.Instance.AppearCount(id);
            for (int j = 0; j < saveData.State.Count; j++) {
                if (saveData.State[j] == (int)FishGetState.throwOut) {
                    if (saveData.IsCD_Finish()) {
                        if (countNow < countMax) {
                            FishObjectsEpic.Add(CloneFishObject(id, j));
                            countNow++;
                        }
                    }
                }
                yield return null;
            }
            if (saveData.IsCD_Finish()) {
                yield return SetGold(id, (byte)Rank.史詩);
            }
            if (countNow < countMax && !Singleton<PlayerDataSystem>.Instance.EpicFull(id)) {
                Singleton<PlayerDataSystem>.Instance.SetEpicCD(id);
            }
        }
        Debug.LogFormat("Cost time:{0}s", Time.time - startTime);
    }
    /// <summary>
    /// Runs for ids newly reached by diving; saved states are ignored, so every slot from 0 to
    /// MaxCount-1, plus one with the page-5 bonus, is cloned whatever its rank.
    /// </summary>
    IEnumerator CloneFishAfterUpdateDeepCoroutine(string id) {

        if (id == "Fish18") { //海龜
            if (!Singleton<PlayerDataSystem>.Instance.IsOpenGolden) { //未收集全圖鑑                
                yield break;
            }
        }

        if (id == "Fish37") { //寶箱
            if (!Singleton<PlayerDataSystem>.Instance.IsOpenDoubleClick) { //未收集全魚類
                if (!Singleton<PlayerDataSystem>.Instance.GetHaveFishList().Contains("Fish37")) { //未收集寶藏
                    yield break;
                }
            }
        }
        float startTime = Time.time;
        // Uses the same 10 m slack as the awake coroutines: with DeepMin 100, a depth of 90 still
        // clones.
        if (SingletonMono<GameSystem>.Instance.Deep < SingletonTable<FishTable, FishData>.Instance.DeepMin(id) - 10) { //10是允許誤差
            yield break;
        }
        int count = SingletonTable<FishTable, FishData>.Instance.MaxCount(id);
        if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage5) {
            count++;
        }
        for (int i = 0; i < count; i++) {
            switch (SingletonTable<FishTable, FishData>.Instance.Rank(id)) {
                case (int)Rank.平民:
                    FishObjectsCommon.Add(CloneFishObject(id, i));
                    break;
                case (int)Rank.稀有:
                    FishObjectsRare.Add(CloneFishObject(id, i));
                    break;
                case (int)Rank.史詩:
                    FishObjectsEpic.Add(CloneFishObject(id, i));
                    break;
            }
            yield return null;
        }
        yield return SetGold(id, SingletonTable<FishTable, FishData>.Instance.Rank(id));
        Debug.LogFormat("Cost time:{0}s", Time.time - startTime);
        yield return null;
    }
    /// <summary>
    /// 複製一個Fish
    /// </summary>
    /// <param name="id">ID</param>
    /// <param name="index">index大於等於0時，複製表內的魚，index若為-1，則複製特殊鱼</param>
    private FishObject CloneFishObject(string id, int index, float cloneDeep = 0) {
        // The instance starts at (1000, 0, 0); its position afterwards is left to SetData or
        // SetDataSpecial.
        GameObject obj = Instantiate(PrefabFish, Vector3.right * 1000, Quaternion.identity);
        FishObject fishObjectComponent = obj.GetComponent<FishObject>();
        if (index != -1) {
            // Names are one-based: slot 0 of Fish5 becomes Fish5_1, while special clones get the
            // _Special suffix.
            obj.name = id + "_" + (index + 1).ToString();
            fishObjectComponent.SetData(id, index);
        } else {
            obj.name = id + "_Special";
            fishObjectComponent.SetDataSpecial(id, cloneDeep);
        }
        return fishObjectComponent;
    }
    /// <summary>
    /// 設置第一次複製時，全部的生魚的CD時間
    /// </summary>
    /// <param name="id"></param>
    private void SetCD(string id) {
        // Rank.平民 ids have no cooldown, so they fall through both checks untouched.
        if (SingletonTable<FishTable, FishData>.Instance.Rank(id) == (int)Rank.稀有) {
            Singleton<PlayerDataSystem>.Instance.SetRareCD(id);
        } else if (SingletonTable<FishTable, FishData>.Instance.Rank(id) == (int)Rank.史詩) {
            Singleton<PlayerDataSystem>.Instance.SetEpicCD(id);
        }
    }
    /// <summary>
    /// 設置金魚
    /// </summary>
    /// <param name="id">Fish ID</param>
    /// <param name="rank">Common(0), Rare(1), Epic(2)</param>

    //2.以下複製時是否出現金魚有關
    IEnumerator SetGold(string id, byte rank) {
        // Runs only if at least one of the two golden features is open; otherwise no fish is
        // turned golden.
        if (!Singleton<PlayerDataSystem>.Instance.IsOpenGolden && !Singleton<PlayerDataSystem>.Instance.IsOpenGoldenFish3) {
            yield break;
        }
        // The table rate is a percent chance compared against Random.Range(0f, 100f); the page-1
        // bonus scales it, so a rate of 4 becomes 6 and a roll below 6 wins.
        float rate = SingletonTable<FishTable, FishData>.Instance.Rate(id);
        if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage1) {
            rate *= 1.5f;
        }
        if (rank == (int)Rank.平民) {

            // Filters by id across the whole list, so instances added by earlier passes, such as
            // the CloneAddOneCommon slot, can also be chosen.
            List<FishObject> fishObjectsCommon = FishObjectsCommon.FindAll(fishObject => fishObject.ID == id);
            // Unity's integer Random.Range excludes its upper bound, so the result already lies
            // between 0 and Count-1 when the list is not empty.
            int randomIndex = Random.Range(0, fishObjectsCommon.Count);
            randomIndex = CheckOutOfRange(randomIndex, fishObjectsCommon.Count - 1);
            if (Random.Range(0f, 100f) < rate) {
                fishObjectsCommon[randomIndex].SetGolden();
            }

            // With page 3 a second, different instance gets its own independent roll, so up to two
            // can turn golden; this needs at least two instances.
            if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3) {                
                if (fishObjectsCommon.Count > 1) {
                    int newIndex = Random.Range(0, fishObjectsCommon.Count);
                    newIndex = CheckOutOfRange(newIndex, fishObjectsCommon.Count - 1);
                    // Rerolls until the index differs from the first pick, waiting one frame on
                    // each retry.
                    while (newIndex == randomIndex) {
                        newIndex = Random.Range(0, fishObjectsCommon.Count);
                        newIndex = CheckOutOfRange(newIndex, fishObjectsCommon.Count - 1);
                        yield return null;
                    }
                    if (Random.Range(0f, 100f) < rate) {
                        fishObjectsCommon[newIndex].SetGolden();
                    }
                }
            }

        } else if (rank == (int)Rank.稀有) {
            // A rare id that already has a golden fish, according to RareHaveGold, skips the roll,
            // which holds it to at most the one it has.
            if (Singleton<PlayerDataSystem>.Instance.RareHaveGold(id) == false) {

                List<FishObject> fishObjectsRare = FishObjectsRare.FindAll(fishObject => fishObject.ID == id);
                int randomIndex = Random.Range(0, fishObjectsRare.Count);
                randomIndex = CheckOutOfRange(randomIndex, fishObjectsRare.Count - 1);
                if (Random.Range(0f, 100f) < rate) {
                    fishObjectsRare[randomIndex].SetGolden();
                }

                if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3) {
                    if (fishObjectsRare.Count > 1) {
                        int newIndex = Random.Range(0, fishObjectsRare.Count);
                        newIndex = CheckOutOfRange(newIndex, fishObjectsRare.Count - 1);
                        while (newIndex == randomIndex) {
                            newIndex = Random.Range(0, fishObjectsRare.Count);
                            newIndex = CheckOutOfRange(newIndex, fishObjectsRare.Count - 1);
                            yield return null;
                        }
                        if (Random.Range(0f, 100f) < rate) {
                            fishObjectsRare[newIndex].SetGolden();
                        }
                    }
                }

            }
        } else if (rank == (int)Rank.史詩) {
            // Same as the rare branch, with EpicHaveGold as the gate.
            if (Singleton<PlayerDataSystem>.Instance.EpicHaveGold(id) == false) {
                List<FishObject> fishObjectsEpic = FishObjectsEpic.FindAll(fishObject => fishObject.ID == id);
                int randomIndex = Random.Range(0, fishObjectsEpic.Count);
                randomIndex = CheckOutOfRange(randomIndex, fishObjectsEpic.Count - 1);
                if (Random.Range(0f, 100f) < rate) {
                    fishObjectsEpic[randomIndex].SetGolden();
                }

                if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage3) {
                    if (fishObjectsEpic.Count > 1) {
                        int newIndex = Random.Range(0, fishObjectsEpic.Count);
                        newIndex = CheckOutOfRange(newIndex, fishObjectsEpic.Count - 1);
                        while (newIndex == randomIndex) {
                            newIndex = Random.Range(0, fishObjectsEpic.Count);
                            newIndex = CheckOutOfRange(newIndex, fishObjectsEpic.Count - 1);
                            yield return null;
                        }
                        if (Random.Range(0f, 100f) < rate) {
                            fishObjectsEpic[newIndex].SetGolden();
                        }
                    }
                }

            }
        }
    }
    /// <summary>
    /// Clamps randomNum into 0..lastIndex; when lastIndex is below 0 the result is lastIndex.
    /// </summary>
    private int CheckOutOfRange(int randomNum, int lastIndex) {
        // Both bounds are checked separately, so a negative lastIndex makes the second check win
        // over the first.
        if (randomNum < 0) { randomNum = 0; }
        if (randomNum > lastIndex) {
            randomNum = lastIndex;
        }
        return randomNum;
    }

    /// <summary>
    /// Each of the four broadcast methods walks the three rank lists and then the three special
    /// fields, skipping null or destroyed entries, so it can be called while coroutines are still
    /// filling the lists.
    /// </summary>
    public void FishMove() {
        for (int i = 0; i < FishObjectsCommon.Count; i++) {
            if (FishObjectsCommon[i] != null) {
                FishObjectsCommon[i].StartMove();
            }
        }
        for (int i = 0; i < FishObjectsRare.Count; i++) {
            if (FishObjectsRare[i] != null) {
                FishObjectsRare[i].StartMove();
            }
        }
        for (int i = 0; i < FishObjectsEpic.Count; i++) {
            if (FishObjectsEpic[i] != null) {
                FishObjectsEpic[i].StartMove();
            }
        }
        if (FishObjectCloneSpecialFish3 != null) {
            FishObjectCloneSpecialFish3.StartMove();
        }
        if (FishObjectCloneSpecialSeaTurtle != null) {
            FishObjectCloneSpecialSeaTurtle.StartMove();
        }
        if (FishObjectCloneSpecialTreasure != null) {
            FishObjectCloneSpecialTreasure.StartMove();
        }
    }

    /// <summary>
    /// Sends Stop to every live fish in the same order as FishMove.
    /// </summary>
    public void FishStop() {
        for (int i = 0; i < FishObjectsCommon.Count; i++) {
            if (FishObjectsCommon[i] != null) {
                FishObjectsCommon[i].Stop();
            }
        }
        for (int i = 0; i < FishObjectsRare.Count; i++) {
            if (FishObjectsRare[i] != null) {
                FishObjectsRare[i].Stop();
            }
        }
        for (int i = 0; i < FishObjectsEpic.Count; i++) {
            if (FishObjectsEpic[i] != null) {
                FishObjectsEpic[i].Stop();
            }
        }
        if (FishObjectCloneSpecialFish3 != null) {
            FishObjectCloneSpecialFish3.Stop();
        }
        if (FishObjectCloneSpecialSeaTurtle != null) {
            FishObjectCloneSpecialSeaTurtle.Stop();
        }
        if (FishObjectCloneSpecialTreasure != null) {
            FishObjectCloneSpecialTreasure.Stop();
        }
    }

    /// <summary>
    /// Sends Pause to every live fish, rank lists first and special fish after.
    /// </summary>
    public void FishPause() {
        for (int i = 0; i < FishObjectsCommon.Count; i++) {
            if (FishObjectsCommon[i] != null) {
                FishObjectsCommon[i].Pause();
            }
        }
        for (int i = 0; i < FishObjectsRare.Count; i++) {
            if (FishObjectsRare[i] != null) {
                FishObjectsRare[i].Pause();
            }
        }
        for (int i = 0; i < FishObjectsEpic.Count; i++) {
            if (FishObjectsEpic[i] != null) {
                FishObjectsEpic[i].Pause();
            }
        }
        if (FishObjectCloneSpecialFish3 != null) {
            FishObjectCloneSpecialFish3.Pause();
        }
        if (FishObjectCloneSpecialSeaTurtle != null) {
            FishObjectCloneSpecialSeaTurtle.Pause();
        }
        if (FishObjectCloneSpecialTreasure != null) {
            FishObjectCloneSpecialTreasure.Pause();
        }
    }

    /// <summary>
    /// Sends ReStartMove to every live fish, in the same order as FishPause.
    /// </summary>
    public void FishReStartMove() {
        for (int i = 0; i < FishObjectsCommon.Count; i++) {
            if (FishObjectsCommon[i] != null) {
                FishObjectsCommon[i].ReStartMove();
            }
        }
        for (int i = 0; i < FishObjectsRare.Count; i++) {
            if (FishObjectsRare[i] != null) {
                FishObjectsRare[i].ReStartMove();
            }
        }
        for (int i = 0; i < FishObjectsEpic.Count; i++) {
            if (FishObjectsEpic[i] != null) {
                FishObjectsEpic[i].ReStartMove();
            }
        }
        if (FishObjectCloneSpecialFish3 != null) {
            FishObjectCloneSpecialFish3.ReStartMove();
        }
        if (FishObjectCloneSpecialSeaTurtle != null) {
            FishObjectCloneSpecialSeaTurtle.ReStartMove();
        }
        if (FishObjectCloneSpecialTreasure != null) {
            FishObjectCloneSpecialTreasure.ReStartMove();
        }
    }
}
