/*
 * Makes, queues, rotates and holds tetromino shapes as square int grids whose nonzero cells hold
 * the piece's color number, 1 to 7, which GetMinoColor turns into a Color. GetNext picks piece
 * types from a seven-entry stock so that each run of seven draws yields every type once.
 * SetNextMinoSize must run first: it draws the current piece and fills the preview queue, and Next
 * then moves the queue forward by one. Spin and Hold replace the current grid, and Hold works once
 * per piece until Next clears its flag. The field tempMino is shared scratch space that
 * SetMinoSize reallocates on every call.
 */
using System;
using System.Drawing;

namespace TypingTetris
{
    // ミノ操作クラス
    class Mino
    {

        // ミノの種別数
        private const int MINOTYPE = 7;

        // Iミノの色(実際にミノを描く際に参照される値)
        private const int I_MINO_COLOR_NUM = 1;

        // Oミノの色(実際にミノを描く際に参照される値)
        private const int O_MINO_COLOR_NUM = 2;

        // Zミノの色(実際にミノを描く際に参照される値)
        private const int Z_MINO_COLOR_NUM = 3;

        // Sミノの色(実際にミノを描く際に参照される値)
        private const int S_MINO_COLOR_NUM = 4;

        // Jミノの色(実際にミノを描く際に参照される値)
        private const int J_MINO_COLOR_NUM = 5;

        // Lミノの色(実際にミノを描く際に参照される値)
        private const int L_MINO_COLOR_NUM = 6;

        // Tミノの色(実際にミノを描く際に参照される値)
        private const int T_MINO_COLOR_NUM = 7;

        // ネクストミノ配列
        private int[][][] nextMino;

        /// <summary>
        /// Number of stock entries not yet drawn in the current run of seven; it starts at 1 so
        /// that the first decrement reaches 0 and fills the stock.
        /// </summary>
        private int minoStockCount;
        /// <summary>
        /// These three fields serve only as working values inside GetNext.
        /// </summary>
        private int tempMinoStock;
        private int randomValue;
        private int minoNumber;

        // ミノ選択に使用する乱数
        private static readonly System.Random rnd = new System.Random();

        // ネクストミノの数を設定する
        public void SetNextMinoSize(int nextMinoSize)
        {
            // 現在のミノを設定
            nowMino = GetNext();
            // ネクストミノ配列の初期化
            nextMino = new int[nextMinoSize][][];
            // Each queued piece is a separate grid, because every GetNext call allocates a new one
            // through SetMinoSize.
            for (int i = 0; i < nextMinoSize; i++)
            {
                // 指定した数のネクストミノを設定
                nextMino[i] = GetNext();
            }
        }

        // ネクストミノを設定し現在のミノを1つ先に進める
        public void Next()
        {
            // With a queue size of 0, pieces are drawn straight from the stock.
            if (nextMino.Length > 0)
            {
                // サイズ変更し現在のミノに1つ先のネクストミノを代入
                nowMino = SetMinoSize(nextMino[0].Length);
                // Copies cell by cell into a new grid, so nowMino does not share its array with
                // the queue entry.
                for (int i = 0; i < nextMino[0].Length; i++)
                {
                    for (int j = 0; j < nextMino[0].Length; j++)
                    {
                        nowMino[i][j] = nextMino[0][i][j];
                    }
                }

                // ネクストミノ配列の配列要素を1つずらす
                for (int i = 0; i < nextMino.Length - 1; i++)
                {
                    // Shifts the queue forward; for example, with three entries [A,B,C] it becomes
                    // [B,C,C], and the last slot is then given a fresh piece.
                    nextMino[i] = nextMino[i + 1];
                }

                // ネクストミノ配列の末尾の要素に新しいミノをセットする
                nextMino[nextMino.Length - 1] = GetNext();
            }
            else
            {
                // Next also resets holdFlag afterwards, so a new piece may be held again.
                nowMino = GetNext();
            }

            // ホールドしたフラグを初期化
            holdFlag = false;
        }

        // ミノストックからゲームに使用するミノをセットする
        private int[][] GetNext()
        {
            // Decrementing comes before the check, so at 0 the stock counts as full again with all
            // seven entries; the shuffle has moved the drawn values to the tail but never lost
            // them.
            minoStockCount--;
            if (minoStockCount == 0)
            {
                // ストック数が0になったら初期化
                minoStockCount = MINOTYPE;
            }

            // ストックしているミノのうち、ランダムに1つ選ぶ
            randomValue = rnd.Next(minoStockCount);
            // ランダムに選んだ値とストックの末尾を交換
            tempMinoStock = minoStock[randomValue];
            // Swapping the picked entry to the last slot of the undrawn range takes it out of
            // later picks in this run. For example, with a count of 7 and a random value of 2,
            // entries 2 and 6 swap, entry 6 is used, and the next draw picks only from entries 0
            // to 5.
            minoStock[randomValue] = minoStock[minoStockCount - 1];
            minoStock[minoStockCount - 1] = tempMinoStock;
            // ランダムに選ばれて末尾に移った値を使用する
            minoNumber = minoStock[minoStockCount - 1];

            if (minoNumber < 2)
            {
                // 必要な配列数を配列数4のミノ配列に指定する
                SetMinoSize(4);
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        switch (minoNumber)
                        {
                            case 0:
                                tempMino[i][j] = I_MINO[i, j];
                                break;
                            case 1:
                                tempMino[i][j] = O_MINO[i, j];
                                break;
                        }
                    }
                }
            }
            else
            {
                // 配列数を配列数3のミノ配列に指定する
                SetMinoSize(3);
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        switch (minoNumber)
                        {
                            case 2:
                                tempMino[i][j] = Z_MINO[i, j];
                                break;
                            case 3:
                                tempMino[i][j] = S_MINO[i, j];
                                break;
                            case 4:
                                tempMino[i][j] = J_MINO[i, j];
                                break;
                            case 5:
                                tempMino[i][j] = L_MINO[i, j];
                                break;
                            case 6:
                                tempMino[i][j] = T_MINO[i, j];
                                break;
                        }
                    }
                }
            }

            // Returns the grid just allocated by SetMinoSize; later calls point tempMino at new
            // arrays, so the caller's grid is not overwritten.
            return tempMino;
        }

        // 配列数を指定する
        private int[][] SetMinoSize(int minoSize)
        {
            // 配列数の配列数で指定して配列を生成する
            tempMino = new int[minoSize][];
            // Allocates a square grid of zeros, stores it in tempMino and returns that same array.
            for (int i = 0; i < minoSize; i++)
            {
                // 指定した値の配列を生成する
                tempMino[i] = new int[minoSize];
            }

            return tempMino;
        }

        // ミノを左または右にスピンさせる
        public void Spin(bool leftSpin)
        {
            // The rotated grid is written into a fresh array of the same size, because rotating in
            // place would overwrite cells not yet read.
            SetMinoSize(nowMino.Length);
            for (int i = 0; i < nowMino.Length; i++)
            {
                for (int j = 0; j < nowMino.Length; j++)
                {
                    // Left maps cell (i,j) to (j, n−1−i): in the 3×3 T grid, cell (1,0) moves to
                    // (0,2). Right maps (i,j) to (n−1−j, i), which moves (1,0) to (2,1). One turn
                    // in each direction restores the original grid.
                    if (leftSpin)
                    {
                        // 左にミノを動かす
                        tempMino[j][nowMino.Length - 1 - i] = nowMino[i][j];
                    }
                    else
                    {
                        // 右にミノを動かす
                        tempMino[nowMino.Length - 1 - j][i] = nowMino[i][j];
                    }
                }
            }

            nowMino = tempMino;
        }

        // ミノを一時的に退避させる
        public void Hold()
        {
            // A piece can be held only once until Next brings in a new piece.
            if (holdFlag == false)
            {
                if (holdMino == null)
                {
                    // 一時退避先にミノが未登録の場合、
                    // ミノを退避先に登録し、ミノを更新する
                    holdMino = nowMino;
                    // Next clears holdFlag, but it is set back to true below, so the new piece
                    // still cannot be held at once.
                    Next();
                }
                else
                {
                    // 一時退避先にミノが登録済みの場合、
                    // 現在のミノと一時退避先のミノを入れ替える
                    tempMino = nowMino;
                    // The held grid is the same array that was current when it was put away, so it
                    // comes back in the orientation it had then.
                    nowMino = holdMino;
                    holdMino = tempMino;
                }

                // 一時退避完了したフラグを設定
                holdFlag = true;
            }
        }

        // テトリミノの配列定義
        private int[][] tempMino = null;
        // 現在落下中のテトリミノ配列
        private int[][] nowMino = null;
        // 一時保管所に格納されているテトリミノ配列
        private int[][] holdMino = null;
        // テトリミノ選択に使用するミノストック配列
        private int[] minoStock = null;
        // ミノが一時退避したフラグ
        private bool holdFlag = false;

        // Iミノの色情報
        private Color I_MINO_COLOR = Color.SkyBlue;
        // Iミノの配列情報
        private int[,] I_MINO = {
                                {0, 1, 0, 0},
                                {0, 1, 0, 0},
                                {0, 1, 0, 0},
                                {0, 1, 0, 0}
                                };
        // Oミノの色情報
        private Color O_MINO_COLOR = Color.Yellow;
        // Oミノの配列情報
        private int[,] O_MINO = {
                                {0, 0, 0, 0},
                                {0, 2, 2, 0},
                                {0, 2, 2, 0},
                                {0, 0, 0, 0}
                             };

        // Zミノの色情報
        private Color Z_MINO_COLOR = Color.Green;
        // Zミノの配列情報
        private int[,] Z_MINO = {
                                {0, 3, 0},
                                {3, 3, 0},
                                {3, 0, 0}
                             };
        // Sミノの色情報
        private Color S_MINO_COLOR = Color.Red;
        // Sミノの配列情報
        private int[,] S_MINO = {
                                {4, 0, 0},
                                {4, 4, 0},
                                {0, 4, 0}
                             };
        // Jミノの色情報
        private Color J_MINO_COLOR = Color.Blue;
        // Jミノの配列情報
        private int[,] J_MINO = {
                                {5, 5, 0},
                                {0, 5, 0},
                                {0, 5, 0}
                             };
        // Lミノの色情報
        private Color L_MINO_COLOR = Color.Orange;
        // Lミノの配列情報
        private int[,] L_MINO = {
                                {0, 6, 0},
                                {0, 6, 0},
                                {6, 6, 0}
                             };
        // Tミノの色情報
        private Color T_MINO_COLOR = Color.Purple;
        // Tミノの配列情報
        private int[,] T_MINO = {
                                {0, 7, 0},
                                {7, 7, 0},
                                {0, 7, 0}
                             };

        /// <summary>
        /// Fills the stock with type numbers 0 to 6; minoStockCount is set to 1 so the first draw
        /// starts a new run of seven.
        /// </summary>
        public Mino()
        {
            // ミノストック用の配列数に、ミノの種別数を渡す
            minoStock = new int[MINOTYPE];
            for (int i = 0; i < MINOTYPE; i++)
            {
                // ミノ種別をストックする
                minoStock[i] = i;
            }

            // ミノストック数の初期化
            minoStockCount = 1;
        }

        // 現在のミノを返す
        public int[][] GetNowMino()
        {
            // Returns the field's own array, not a copy.
            return nowMino;
        }

        // ホールドミノを返す
        public int[][] GetHoldMino()
        {
            return holdMino;
        }

        // ネクストミノを返す
        public int[][][] GetNextMino()
        {
            return nextMino;
        }

        // 引数に指定したミノ番号に該当する色を返す
        public Color GetMinoColor(int minoNumber)
        {
            // Cell values in the shape grids match these constants, so a grid cell can be passed
            // in directly; 0 for an empty cell, or any value outside 1 to 7, gives Black.
            switch (minoNumber)
            {
                case I_MINO_COLOR_NUM:
                    return I_MINO_COLOR;
                case O_MINO_COLOR_NUM:
                    return O_MINO_COLOR;
                case Z_MINO_COLOR_NUM:
                    return Z_MINO_COLOR;
                case S_MINO_COLOR_NUM:
                    return S_MINO_COLOR;
                case J_MINO_COLOR_NUM:
                    return J_MINO_COLOR;
                case L_MINO_COLOR_NUM:
                    return L_MINO_COLOR;
                case T_MINO_COLOR_NUM:
                    return T_MINO_COLOR;
                default:
                    return Color.Black;
            }
        }
    }
}
