/*
 * Holds one train's driving parameters, filled from table rows. Each Read method parses the row
 * after the given index into fixed columns. Create fills the per-notch arrays, and Math converts
 * their speeds with cGameMgr.DSpeed into max_speed, which GetFullSpeed reads. GetFullSpeed needs
 * Create or Math to have run first, because max_speed starts out unset.
 */
using UnityEngine;
public class NotchInfo : MonoBehaviour {

    [Button("Math", "再計算")]
    public int _math;

    /// <summary>
    /// Raw top speed per notch as read from the table; max_speed holds the values converted by
    /// DSpeed.
    /// </summary>
    public float[] MaxSpeed;
    [HideInInspector]
    public float[] max_speed;//ノッチ時の最高速度
    //ノッチ
    public float[] tlk;
    public int[] sound;
    public float[] add;

    //パラメタチェンジ
    public float None_Tlk;      //惰性
    public float Add_Best;      //閑散
    public float UpHill;        //登り坂
    public float DownHill;      //下り坂
    public float Weight;        //10両につき
    public float CompPower;     //コンプレッサー
    public float First_Breake;  //常用ブレーキ
    public float Second_Breake; //自然減速
    public float SpBreake;      //非常最高
    public float MaxOutParam = 0.6f;   //疾走演出_最大
    public float D_Speed;       //ダイヤパワー
    public float One_Speed;     //片輪が浮いた時の速度
    public float OutParam;      //疾走演出ががつく差分ここから
    public float D_Add;         //ダイヤパワー発動時の加速度Ｐ
    public float D_Add2;        //ダイヤパワー加速度
    public float D_Add_OneWheele;    //ダイヤパワー発動時の2輪の場合の　加速度Ｐ
    public float D_Add_MaxOneWheele; //ダイヤパワー最大時の2輪の場合の加速度
    public float D_Add_OneWheeleTime;    //2輪の判定時間
    public float D_AddFrame;    //ダイヤパワー発動経過時間
    public float Carbe;         //カーブの最高データ、
    public float Jump;          //踏切ジャンプ力
    public float ChangeFrame;   //ノッチが変わった時の加速質量変化経過時間
    public float OutRun_Top;  //疾走演出発動時の他車より劣る前車両の延長線
    public float OutRun_Other;//疾走演出発動時の同先頭車両バランス
    public float OutRun_Frame;//疾走演出発動からフルパワー発揮時の時間
    public float OutRun_Speed;//疾走演出解放完了時の200キロ以上加速する文 時間指定
    public float OutRun_JumpFrame;   //疾走の前輪ジャンプ時間
    public float OutRun_Jump_Hight;  //疾走の前輪ジャンプ時最高高度
    public float LightningFullNotch_Per;//疾走演出を発動する確率
    public float LightningFullNotch_Speed;//疾走演出の速度
    public float LightningFullNotch_Frame;//疾走演出ノッチが変わる回数
    public float RainAdd;       //雨の加速補正
    public float RainBreake;    //雨のブレーキ補正
    public float RainHill;      //雨の登り坂補正
    public float RainDown;      //雨の下り坂補正
    public float TrackOutPer = 2.0f;

    public int HurikoCnt;       //ふりこダッシュの前側車両の数
    public float HurikoAngle;   //ふりこダッシュの傾きの角度

    //トラックの名称
    public int TrackCnt;
    public bool IsOneWheelPow;
    public string[] TrackName;
    public string[] TrackMdlName;
    public string[] LowTrackMdlName;

    public float TrackKntPer = 0.1f;
    public float Breake_Out_Pow = 0.8f;

    /// <summary>
    /// Drops the per-notch arrays; GetFullSpeed cannot be used again until Create runs.
    /// </summary>
    public void Clear()
    {
        MaxSpeed = null;
        max_speed = null;
        tlk = null;
        sound = null;
        add = null;
    }

    /// <summary>
    /// Reads four consecutive rows after index, for speed, tlk, sound and acceleration, each split
    /// into cnt entries. The arrays get one extra slot so that entry i in a row lands in slot i +
    /// 1. For example, with cnt 3, MaxSpeed becomes [0, s0, s1, s2].
    /// </summary>
    public bool Create(int cnt, int index, string[] line)
    {
        MaxSpeed = new float[cnt + 1];
        tlk = new float[cnt + 1];
        sound= new int[cnt + 1];
        add = new float[cnt + 1];

        //最大速度カンマ区切りを分割
        var speed = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 1]);
        //なべつーカンマ区切りを分割
        var n = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 2]);
        //音声カンマ区切りを分割
        var snd = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 3]);
        //加速度
        var acc = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 4]);
        for (int i = 0; i < cnt; i++)
        {
            // Slot 0 gets speed and tlk 0, but copies sound and acceleration from the first entry;
            // with cnt 0 the loop does not run and slot 0 stays all zero.
            if(i == 0)
            {//本来ならない項目0番目を置く
                MaxSpeed[0] = 0;
                tlk[0] = 0;
                sound[0] = int.Parse(snd[0]);
                add[0] = float.Parse(acc[0]);
            }
            MaxSpeed[i + 1] = float.Parse(speed[i]);
            tlk[i + 1] = float.Parse(n[i]);
            sound[i + 1] = int.Parse(snd[i]);
            add[i + 1] = float.Parse(acc[i]);
        }

        //計算します
        Math();
        return true;
    }

    //CSVから
    public bool ReadTlk(int index, string[] line)
    {
        // Columns 0 to 26 are required; float.Parse throws on a missing or malformed column.
        var downshift = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 1]);
        None_Tlk = float.Parse(downshift[0]);
        Add_Best = float.Parse(downshift[1]);
        UpHill = float.Parse(downshift[2]);
        DownHill = float.Parse(downshift[3]);
        Weight = float.Parse(downshift[4]);
        // Several columns are divided by 60 on read: a 90 in the table becomes 1.5.
        CompPower = float.Parse(downshift[5]) / 60;
        First_Breake = float.Parse(downshift[6]);
        Second_Breake = float.Parse(downshift[7]);
        SpBreake = float.Parse(downshift[8]);
        D_Speed = float.Parse(downshift[9]);
        One_Speed = float.Parse(downshift[10]);
        OutParam = float.Parse(downshift[11]);
       
        D_Add = float.Parse(downshift[12]);
        D_Add2 = float.Parse(downshift[13]);
        D_AddFrame = float.Parse(downshift[14])/60;
        Carbe = float.Parse(downshift[15]);
        Jump = float.Parse(downshift[16]);
        ChangeFrame = float.Parse(downshift[17])/60;
        OutRun_Top = float.Parse(downshift[18]);
        OutRun_Other = float.Parse(downshift[19]);
        OutRun_Frame = float.Parse(downshift[20])/60;
        // Speed columns go through DSpeed, the same conversion Math uses for max_speed.
        OutRun_Speed = SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(float.Parse(downshift[21]));

        OutRun_JumpFrame = float.Parse(downshift[22]) / 60;
        OutRun_Jump_Hight = float.Parse(downshift[23]);
        LightningFullNotch_Per = float.Parse(downshift[24]);
        LightningFullNotch_Speed = SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(float.Parse(downshift[25]));
        LightningFullNotch_Frame = float.Parse(downshift[26]) / 60;
        // Columns 27 to 29 are optional; when absent, a fallback is derived and an error is
        // logged. For example, D_Add 10 gives D_Add_OneWheele 8.
        if(downshift.Length > 27){
            D_Add_OneWheele = float.Parse(downshift[27]);
        }else{
            D_Add_OneWheele = D_Add*0.8f;
            Debug.LogError(name+" D_Add_OneWheele");
        }
         if(downshift.Length > 28){
            D_Add_MaxOneWheele = float.Parse(downshift[28]);
                }else{
                    D_Add_MaxOneWheele = D_Add2*0.8f;
                    Debug.LogError(name+" D_Add_MaxOneWheele");
                }
         if(downshift.Length > 29){
            D_Add_OneWheeleTime = float.Parse(downshift[29]);
                }else{
                    D_Add_OneWheeleTime = 0.5f;
                    Debug.LogError(name+" D_Add_OneWheeleTime");
                }
        return true;
    }

    //トラックのカーブのデータCSVから
    public bool ReadCarb(int index, string[] line)
    {
        // Four curve values from the next row; any field this row does not set keeps its inspector
        // value.
        var track = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 1]);
        TrackOutPer = float.Parse(track[0]);
        TrackKntPer = float.Parse(track[1]);
        Breake_Out_Pow = float.Parse(track[2]);
        MaxOutParam = float.Parse(track[3]);
        return true;
    }

    //ふりこダッシュデータCSVから
    public bool ReadOther(int index, string[] line)
    {
        var other = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 1]);
        HurikoCnt = int.Parse(other[0]);
        HurikoAngle = float.Parse(other[1]);

        // Only one entry of each track-name array is filled, taken from columns 4, 5 and 6.
        TrackCnt = int.Parse(other[2]);
        int.Parse(other[3]);
        TrackName = new string[1];  TrackMdlName = new string[1]; LowTrackMdlName = new string[1];
        TrackName[0] = other[4];
        TrackMdlName[0] = other[5];
        LowTrackMdlName[0] = other[6];

        return true;
    }
    //ふりことパワーアップ
    public bool ReadHuriko(int index, string[] line)
    {
        // Reads the pendulum-dash strength from the first column of the next row.
        var huriko = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 1]);
        HurikoPow = float.Parse(huriko[0]);

        return true;
    }
    public float HurikoPow;//ふりこドリフトの強さ

    public float OneWheelPow = 1f;
    public float OneWheelTime = 0.5f;
    public float OneWheelAfterTime = 1f;
    public float ClashLength = 13;
    public float OffLength = 15;
    /// <summary>
    /// Sets IsOneWheelPow; without this row the one-wheel fields keep their defaults and the flag
    /// keeps its previous value.
    /// </summary>
    public bool ReadOneWheel(int index, string[] line)
    {
        IsOneWheelPow = true;
        var huriko = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 1]);
        OneWheelPow = float.Parse(huriko[0]);//一輪通過時のパワー
        OneWheelTime = float.Parse(huriko[1]);//一輪波の時間
        OneWheelAfterTime = float.Parse(huriko[2]);
        return true;
    }

    //雨のデータCSVから
    public bool ReadRain(int index, string[] line)
    {
        // Four rain multipliers, read in order from the next row.
        var rain = SingletonMonoBehaviour<cGameMgr>.Instance.ReadTbl(line[index + 1]);
        RainAdd = float.Parse(rain[0]);   //気象条件1　
        RainBreake = float.Parse(rain[1]);//気象条件2　
        RainHill = float.Parse(rain[2]);  //気象条件3　
        RainDown = float.Parse(rain[3]);  //気象条件4　
        return true;
    }

    /// <summary>
    /// Rebuilds max_speed at MaxSpeed's length and converts every entry, so it must run again after
    /// MaxSpeed changes.
    /// </summary>
    public void Math()
    {
        //速度代入
        if(max_speed != null) max_speed.Initialize();

        max_speed = new float[MaxSpeed.Length];

        for (int i = 0; i < MaxSpeed.Length; i++)
        {
            max_speed[i] = 0;
            max_speed[i] = SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(MaxSpeed[i]);
        }
    }
    /// <summary>
    /// An out-of-range notch logs an error and returns 0 instead of throwing; slot 0 gives the
    /// converted zero placeholder.
    /// </summary>
    public float GetFullSpeed(int notch)
    {
        if (notch < 0 || notch >= max_speed.Length)
        {
            Debug.LogError("GetFullSpeed Err!!");
            return 0;
        }
        return max_speed[notch];
    }
    /// <summary>
    /// Top notch speed; with an empty max_speed this index is -1.
    /// </summary>
    public float GetFullSpeed()
    {
        return max_speed[max_speed.Length - 1];
    }
}
