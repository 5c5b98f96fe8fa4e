/*
 * Keeps keyboard state for the game in one shared instance: KeyPressed and KeyReleased record
 * events by key code, and the Get methods report them to the game. The pressed and released flags
 * fire once, because reading a true flag clears it, so each event answers only the first query
 * after it. The repeated flag stays true from press to release. Key codes index 255-entry arrays,
 * so only codes 0 to 254 are accepted.
 */
namespace TypingTetris
{
    // キー入力クラス
    class Key
    {
        // 押下されたキーが格納される配列
        bool[] pressedKey = new bool[255];
        // 離されたキーが格納される配列
        bool[] releasedKey = new bool[255];
        // キーの長押しが格納される配列
        bool[] repeatedKey = new bool[255];

        // キーはシングルトン
        static Key key = new Key();

        /// <summary>
        /// The constructor is private, so the static field is the only instance and callers reach
        /// it through GetInstance.
        /// </summary>
        private Key()
        {
            // New bool arrays already start false; this loop sets all three flags to false again.
            for (int i = 0; i < 255; i++)
            {
                // 押下フラグに偽を設定する
                pressedKey[i] = false;
                releasedKey[i] = false;
                repeatedKey[i] = false;
            }
        }

        // キーのインスタンスを返す
        public static Key GetInstance()
        {
            return key;
        }

        // キーを押下したときに呼び出される
        public void KeyPressed(int nChar)
        {
            // 投入されたキー押下の真値を設定する
            pressedKey[nChar] = true;

            // The held flag is cleared only by KeyReleased, so GetRepeatedKey stays true for as
            // long as the key is down, however often it is read.
            repeatedKey[nChar] = true;
        }

        // キーを離したときに呼び出される
        public void KeyReleased(int nChar)
        {
            // Release ends the held state and raises a one-shot released flag, which stays set
            // until GetReleasedKey reads it.
            repeatedKey[nChar] = false;
            releasedKey[nChar] = true;
        }

        // キー押下状態を取得する
        public bool GetPressedKey(int nChar)
        {
            // 引数に指定したキーが押下されているかどうか
            if (pressedKey[nChar])
            {
                // フラグ設定後、再度動かないように偽値を更新する
                pressedKey[nChar] = false;

                // キー押下の真値を返す
                return true;
            }
            else
            {
                // キー押下の偽値を返す
                return false;
            }
        }

        // キーリリース状態を取得する
        public bool GetReleasedKey(int nChar)
        {
            // 引数に指定したキーが離されたかどうか
            if (releasedKey[nChar])
            {
                // フラグ設定後、再度動かないように偽値を更新する
                releasedKey[nChar] = false;

                // キーリリースの真値を返す
                return true;
            }
            else
            {
                // キーリリースの偽値を返す
                return false;
            }
        }

        // キー長押し状態を取得する
        public bool GetRepeatedKey(int nChar)
        {
            // 真偽値を返す
            return repeatedKey[nChar];
        }
    }
}
