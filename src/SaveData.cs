/*
 * Holds the player's saved progress and settings as bit flags: story open and clear sets, train
 * open and in-use sets, and one option word. The constructor allocates each set and calls Init,
 * which clears everything and then applies the default options and the default unlocked stories
 * and trains. The uint[] Set and Get pairs move whole flag sets in and out for saving and loading,
 * while the per-item methods read and change single entries. Train queries pass each number
 * through isNewTrain: numbers it lists are checked directly, and others only count when below
 * Define.ShowMax.
 */
using UnityEngine;


public class SaveData {

    //ストーリー解除フラグ
    public cBit32Array	OpenStoryFlg;
    public cBit32Array	ClearStoryFlg;

    //列車解除フラグ
    public cBit32Array	OpenTrainFlg;
    public cBit32Array	UseTrainFlg;

    /// <summary>
    /// Single word of option switches; each option below reads and writes its own power-of-two
    /// value, from 1 (light effect) up to 2048 (LiveSplit).
    /// </summary>
    public cBit32		OptionFlg;

    public SaveData() {

        OpenStoryFlg = new cBit32Array(2);
        ClearStoryFlg = new cBit32Array(2);

        int st_cnt = 2;

        OpenTrainFlg = new cBit32Array(st_cnt);
        UseTrainFlg = new cBit32Array(st_cnt);

        OptionFlg = new cBit32();


        //初期化
        Init();
    }

    //セーブデータ初期化
    public void Init() {

        //初期化
        OpenStoryFlg.Init();
        ClearStoryFlg.Init();

        OpenTrainFlg.Init();
        UseTrainFlg.Init();

        // Runs after the clears, so a fresh or reset save starts with the default options, story 0
        // open and the default trains unlocked.
        InitOption();

        SetDefaultData();
    }

    

    /// <summary>
    /// Clears every option, then turns on 1 light effect, 2 rain, 4 reflection, 256 KQ sound, 512
    /// Tokyo and 1024 GN sound, going by the matching setters below; the music, random-train and
    /// LiveSplit options start off.
    /// </summary>
    public void InitOption() {
        OptionFlg.Init();
        OptionFlg.SetFlg(1);
        OptionFlg.SetFlg(2);
        OptionFlg.SetFlg(4);
        OptionFlg.SetFlg(256);
        OptionFlg.SetFlg(512);
        OptionFlg.SetFlg(1024);
    }

    /// <summary>
    /// Only sets flags and never clears them, so it relies on Init clearing the sets first; the
    /// result is story 0 open, trains 0 to 33 unlocked, and trains 0 and 5 marked in use.
    /// </summary>
    public void SetDefaultData() {

        OpenStoryFlg.SetFlg(0, true);

        OpenTrainFlg.SetFlg(0, true);
        OpenTrainFlg.SetFlg(5, true);

        OpenTrainFlg.SetFlg(1, true);
        OpenTrainFlg.SetFlg(2, true);
        OpenTrainFlg.SetFlg(3, true);
        OpenTrainFlg.SetFlg(4, true);
        OpenTrainFlg.SetFlg(5, true);
        OpenTrainFlg.SetFlg(6, true);
        OpenTrainFlg.SetFlg(7, true);
        OpenTrainFlg.SetFlg(8, true);
        OpenTrainFlg.SetFlg(9, true);
        OpenTrainFlg.SetFlg(10, true);
        OpenTrainFlg.SetFlg(33, true);
        OpenTrainFlg.SetFlg(13, true);
        OpenTrainFlg.SetFlg(14, true);
        OpenTrainFlg.SetFlg(15, true);
        OpenTrainFlg.SetFlg(18, true);
        OpenTrainFlg.SetFlg(24, true);
        OpenTrainFlg.SetFlg(19, true);
        OpenTrainFlg.SetFlg(26, true);
        OpenTrainFlg.SetFlg(30, true);
        OpenTrainFlg.SetFlg(12, true);
        OpenTrainFlg.SetFlg(28, true);
        OpenTrainFlg.SetFlg(20, true);
        OpenTrainFlg.SetFlg(21, true);
        OpenTrainFlg.SetFlg(23, true);
        OpenTrainFlg.SetFlg(22, true);
        OpenTrainFlg.SetFlg(27, true);
        OpenTrainFlg.SetFlg(29, true);
        OpenTrainFlg.SetFlg(31, true);
        OpenTrainFlg.SetFlg(32, true);
        OpenTrainFlg.SetFlg(25, true);
        OpenTrainFlg.SetFlg(16, true);
        OpenTrainFlg.SetFlg(17, true);
        OpenTrainFlg.SetFlg(11, true);
        UseTrainFlg.SetFlg(0, true);
        UseTrainFlg.SetFlg(5, true);
    }

    /// <summary>
    /// Restores the open-story set from saved words, then sets story 0 again so it is open after
    /// any load.
    /// </summary>
    public void SetOpenStory(uint[] p) {
        OpenStoryFlg.Set(p);
        OpenStoryFlg.SetFlg(0, true);
    }


    public uint[] GetOpenStory() {
        return OpenStoryFlg.Get();
    }

    public void SetClearStory(uint[] p) {
        ClearStoryFlg.Set(p);
    }

    public uint[] GetClearStory() {
        return ClearStoryFlg.Get();
    }

    /// <summary>
    /// Restores the open-train set, then re-marks trains 0 and 5 in the use set, the same two that
    /// SetDefaultData marks.
    /// </summary>
    public void SetOpenTrain(uint[] p) {
        OpenTrainFlg.Set(p);
        UseTrainFlg.SetFlg(0, true);
        UseTrainFlg.SetFlg(5, true);
    }

    public uint[] GetOpenTrain() {
        return OpenTrainFlg.Get();
    }

    public void SetUseTrain(uint[] p) {
        UseTrainFlg.Set(p);
    }

    public uint[] GetUseTrain() {
        return UseTrainFlg.Get();
    }

    /// <summary>
    /// Only p[0] is read; an empty array throws IndexOutOfRangeException.
    /// </summary>
    public void SetOption(uint[] p) {
        OptionFlg.Set(p[0]);
    }

    /// <summary>
    /// Wraps the option word in a new one-element array so it has the same shape as the other Get
    /// methods.
    /// </summary>
    public uint[] GetOption() {
        uint[] option = new uint[1];
        option[0] = OptionFlg.GetFlg();

        return option;
    }


    public void SetOpenStory(Define.eStory story) {
        OpenStoryFlg.SetFlg((int)story, true);
    }


    public bool IsOpenStory(Define.eStory story) {
        return OpenStoryFlg.ChkFlg((int)story);
    }

    public void SetClearStory(Define.eStory story) {
        ClearStoryFlg.SetFlg((int)story, true);
    }

    public bool IsClearStory(Define.eStory story) {
        return ClearStoryFlg.ChkFlg((int)story);
    }

    /// <summary>
    /// Lists the train numbers handled as later-added trains; each of these bypasses the
    /// Define.ShowMax limit in the methods below. Every other number, negatives included, returns
    /// false.
    /// </summary>
    bool isNewTrain(int no) {

        if (no == 33) {
            return true;
        } else if (no == 13) {
            return true;
        } else if (no == 19) {
            return true;
        } else if (no == 18) {
            return true;
        } else if (no == 24) {
            return true;
        } else if (no == 26) {
            return true;
        } else if (no == 30) {
            return true;
        } else if (no == 12) {
            return true;
        } else if (no == 28) {
            return true;
        } else if (no == 20) {
            return true;
        } else if (no == 21) {
            return true;
        } else if (no == 22) {
            return true;
        } else if (no == 27) {
            return true;
        } else if (no == 29) {
            return true;
        } else if (no == 31) {
            return true;
        } else if (no == 32) {
            return true;
        } else if (no == 25) {
            return true;
        } else if (no == 16) {
            return true;
        } else if (no == 34) {
            return true;
        } else if (no == 11) {
            return true;
        } else if (no == 17) {
            return true;
        } else if (no == 23) {
            return true;
        } else if (no == 14) {
            return true;
        } else if (no == 15) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Counts trains 0 to 34. A number listed by isNewTrain adds one whether or not its open flag
    /// is set; any other number adds one only when it is below Define.ShowMax and its open flag is
    /// set. For example, 13 always counts, while 3 counts only if 3 &lt; ShowMax and bit 3 of
    /// OpenTrainFlg is set.
    /// </summary>
    public int GetOpenTrainCnt() {

        int ret = 0;

        for (int i = 0; i < 35; ++i) {

            if (isNewTrain(i)) {//後から解放された列車

                ret += 1;

            }
            else {//最初から解放されいる列車(MAX_SHOW以下の列車)

                if (i >= Define.ShowMax)
                    continue;

                if (OpenTrainFlg.ChkFlg(i)) ret += 1;
            }
        }

        return ret;
    }
    /// <summary>
    /// Listed numbers report their use flag directly; any other number at or above Define.ShowMax
    /// reports false even when its bit is set.
    /// </summary>
    public bool IsUseTrain(int no) {

        if (isNewTrain(no)) {//後から解放された列車

            return UseTrainFlg.ChkFlg(no);
        }
        else {//最初から解放されいる列車(MAX_SHOW以下の列車)

            if (no >= Define.ShowMax)
                return false;

            return UseTrainFlg.ChkFlg(no);
        }
    }

    /// <summary>
    /// Same rule as IsUseTrain, applied to the open set.
    /// </summary>
    public bool IsOpenTrain(int no) {

        if (isNewTrain(no)) {//後から解放された列車

            return OpenTrainFlg.ChkFlg(no);

        }
        else {//最初から解放されいる列車(MAX_SHOW以下の列車)

            if (no >= Define.ShowMax)
                return false;

            return OpenTrainFlg.ChkFlg(no);
        }
    }

    /// <summary>
    /// Marks a train open and then in use; an unlisted train at or above Define.ShowMax is left
    /// untouched in both sets.
    /// </summary>
    public void UseTrain(Define.eOrg org) {

        if (isNewTrain((int)org)) {//後から解放された列車

            OpenTrain(org);

            UseTrainFlg.SetFlg((int)org, true);

        }
        else {//最初から解放されいる列車(MAX_SHOW以下の列車)

            if ((int)org >= Define.ShowMax)
                return;

            OpenTrain(org);

            UseTrainFlg.SetFlg((int)org, true);
        }
    }

    /// <summary>
    /// Uses the same ShowMax rule as IsOpenTrain, so a train this refuses also reads back as
    /// closed.
    /// </summary>
    public void OpenTrain(Define.eOrg org) {

        if (isNewTrain((int)org)) {//後から解放された列車

            OpenTrainFlg.SetFlg((int)org, true);

        }
        else {//最初から解放されいる列車(MAX_SHOW以下の列車)

            if ((int)org >= Define.ShowMax)
                return;

            OpenTrainFlg.SetFlg((int)org, true);
        }
    }

    /// <summary>
    /// Applies straight to Unity's Screen.fullScreen; nothing is stored in the save data.
    /// </summary>
    public void SetFullScreen(bool flg) {
        //フルスクリーン
        Screen.fullScreen = flg;
    }

    /// <summary>
    /// Stores the flag before asking the game manager to change the camera effect.
    /// </summary>
    public void SetLightEffect(bool flg) {

        OptionFlg.SetFlg(1, flg);

        SingletonMonoBehaviour<cGameMgr>.Instance.ChangeCamEffect();
    }

    public bool IsLightEffect() {

        return OptionFlg.ChkFlg(1);
    }

    public void SetRain(bool flg) {
        OptionFlg.SetFlg(2, flg);
    }

    public bool IsRain() {
        return OptionFlg.ChkFlg(2);
    }

    public void SetRef(bool flg) {
        OptionFlg.SetFlg(4, flg);
    }

    public bool IsRef() {
        return OptionFlg.ChkFlg(4);
    }

    /// <summary>
    /// The unlock helpers default to true; passing false clears the same bit.
    /// </summary>
    public void OpenLSMusic(bool flg = true) {
        OptionFlg.SetFlg(8, flg);
    }

    public bool IsLSMusic() {
        return OptionFlg.ChkFlg(8);
    }

    public void OpenBSMusic(bool flg = true) {
        OptionFlg.SetFlg(16, flg);
    }

    public bool IsBSMusic() {
        return OptionFlg.ChkFlg(16);
    }

    public void OpenCSMusic(bool flg = true) {
        OptionFlg.SetFlg(32, flg);
    }

    public bool IsCSMusic() {
        return OptionFlg.ChkFlg(32);
    }

    public void OpenRSMusic(bool flg = true) {
        OptionFlg.SetFlg(64, flg);
    }

    public bool IsRSMusic() {
        return OptionFlg.ChkFlg(64);
    }

    public void OpenEuro(bool flg = true)
    {
    }

    public void OpenSme(bool flg = true)
    {
    }

    public void SetOpTrainRand(bool flg) {
        OptionFlg.SetFlg(128, flg);
    }

    public bool IsOpTrainRand() {
        return OptionFlg.ChkFlg(128);
    }

    public void SetKQSound(bool flg) {
        OptionFlg.SetFlg(256, flg);
    }

    public bool IsKQSound() {
        return OptionFlg.ChkFlg(256);
    }

    public void SetTokyo(bool flg)
    {
        OptionFlg.SetFlg(512, flg);
    }

    public bool IsTokyo()
    {
        return OptionFlg.ChkFlg(512);
    }

    public void SetGNSound(bool flg)
    {
        OptionFlg.SetFlg(1024, flg);
    }

    public bool IsGNSound()
    {
        return OptionFlg.ChkFlg(1024);
    }

    public void SetLiveSplit(bool flg)
    {
        OptionFlg.SetFlg(2048, flg);
    }

    public bool IsLiveSplit()
    {
        return OptionFlg.ChkFlg(2048);
    }
}
