/*
 * Runs a typing-driven Tetris in which each key of a 4×10 key table places the current piece in
 * one step: the key's row picks a rotation, its column picks a horizontal slide, and then the
 * piece hard-drops. Run is called once per key press. It updates the clock and LPM, reads pressed
 * keys from Key, calls Slide and HardDrop, and then calls Fix, Delete and GameOver in that order;
 * all of these share the stage array and the current piece position. Paint draws the field, ghost,
 * current, hold and next pieces, and the stats, scaled to a square area. A game ends when the
 * piece overlaps the stack at its position or when 40 lines are cleared, and its results then move
 * into the before and high-score fields.
 */
using System;
using System.Drawing;

namespace TypingTetris
{
    /// <summary>
    /// テトリスを動作させるためのクラス
    /// </summary>
    class Tetris
    {
        /// <summary>
        /// ネクストミノに表示させるミノの数
        /// </summary>
        const int NEXTMINOSIZE = 3;

        /// <summary>
        /// Key state read in Run; the form gets its Key from the same GetInstance call and reports
        /// presses and releases to it.
        /// </summary>
        Key key;
        Mino mino;
        /// <summary>
        /// nowDateTime is sampled on every Run, while beforeDateTime marks the start of the current
        /// game and is reset in GameOver, so their difference is the game's elapsed time.
        /// </summary>
        DateTime nowDateTime;
        DateTime beforeDateTime;

        /// <summary>
        /// Key codes in 4 rows of 10: the row sets the rotation in Run, and column j sets a slide
        /// of j - 4 cells, so the left column moves 4 left and the right column 5 right. Letters
        /// and digits match their Keys values; 59, 44, 46 and 47 are the codes the form substitutes
        /// for its OEM keys.
        /// </summary>
        private int[,] useKeyCode = 
        {
            {49, 50, 51, 52, 53, 54, 55, 56, 57, 48},       //1234567890
            {81, 87, 69, 82, 84, 89, 85, 73, 79, 80},       //qwertyuiop
            {65, 83, 68, 70, 71, 72, 74, 75, 76, 59},       //asdfghjkl;
            {90, 88, 67, 86, 66, 78, 77, 44, 46, 47}        //zxcvbnm,./
        };

        /// <summary>
        /// ステージの幅
        /// </summary>
        private int stageWidthSize = 10;

        /// <summary>
        /// ステージの長さ
        /// </summary>
        private int stageLengthSize = 20;

        /// <summary>
        /// 現在のライン数
        /// </summary>
        private int nowLine = 0;

        /// <summary>
        /// 一つ前のゲームのライン数
        /// </summary>
        private int beforeLine = 0;

        /// <summary>
        /// 現在のタイム
        /// </summary>
        private long nowTime = 0;

        /// <summary>
        /// 一つ前のゲームのタイム
        /// </summary>
        private long beforeTime = 0;

        /// <summary>
        /// 40ラインハイスコア時のタイム
        /// </summary>
        private long _40LineHighScoreTime = 0;

        /// <summary>
        /// 現在のゲームで積んだブロックの数
        /// </summary>
        private int nowLPMCount = 0;

        /// <summary>
        /// 現在の一分間のブロックを積んだ数
        /// </summary>
        private int nowLPM = 0;

        /// <summary>
        /// 一つ前のゲームのLPM
        /// </summary>
        private int beforeLPM = 0;

        /// <summary>
        /// 40ラインハイスコア時のLPM
        /// </summary>
        private int _40LineHighScoreLPM = 0;

        /// <summary>
        /// 一時ブラシ
        /// </summary>
        private Brush tempBrush;

        /// <summary>
        /// 一時ゴーストブラシ
        /// </summary>
        private Brush tempGhostBrush;

        /// <summary>
        /// 白で塗潰しブラシ
        /// </summary>
        private Brush whiteBrush;

        /// <summary>
        /// 黒で塗潰しブラシ
        /// </summary>
        private Brush blackBrush;

        /// <summary>
        /// 灰色で塗潰しブラシ
        /// </summary>
        private Brush grayBrush;

        /// <summary>
        /// ミノブロックの描画時の透明度
        /// </summary>
        private int tempBrushAlpha = 204;

        /// <summary>
        /// 文字描画時のフォント
        /// </summary>
        private Font font;

        /// <summary>
        /// ステージ
        /// </summary>
        private int[][] stage;
        /// <summary>
        /// Pixel layout values, set anew on every Paint from clientWidth.
        /// </summary>
        private int stageWidth;
        private int stageHeight;
        private int stageX;
        private int stageY;
        private int minoSize;
        private int minoSpace;
        /// <summary>
        /// Stage coordinates of the top-left cell of the current piece matrix, counting the
        /// 4-column left border; a piece spawns at x 7, and at y 1 for a size-4 matrix or y 2
        /// otherwise.
        /// </summary>
        private int nowMinoX;
        private int nowMinoY;
        /// <summary>
        /// HardDrop sets this to make Run call Fix; Slide also sets it briefly to mark a blocked
        /// move and clears it before returning.
        /// </summary>
        private bool fixFlag;
        private bool gameOverFlag;
        /// <summary>
        /// deleteCount counts filled cells in a row during Fix, deleteY is the row where the piece
        /// was fixed, and deleteFlag[i + 1] marks row deleteY + i as emptied, with deleteFlag[0]
        /// set when any row is.
        /// </summary>
        private int deleteCount;
        private int deleteY;
        private int deleteLine;
        private bool[] deleteFlag;
        /// <summary>
        /// During Paint, ghostMinoY holds how far the piece would drop and ghostFlag ends that
        /// search; both are reset at the end of Paint.
        /// </summary>
        private int ghostMinoY;
        private bool ghostFlag;

        /// <summary>
        /// Tetrisクラスの新しいインスタンスを初期化します。
        /// </summary>
        public Tetris()
        {
            // Columns are the outer index, stage[x][y], sized 18 by 28: columns x 4..13 and rows y
            // 0..23 are playable, and rows 0..3 lie above the drawn area.
            stage = new int[stageWidthSize + 8][];
            for (int i = 0; i < stage.Length; i++)
            {
                stage[i] = new int[stageLengthSize + 8];
            }
            whiteBrush = new SolidBrush(Color.White);
            blackBrush = new SolidBrush(Color.Black);
            grayBrush = new SolidBrush(Color.FromArgb(tempBrushAlpha, Color.Gray));
            // Paint reads NEXTMINOSIZE entries back from GetNextMino, so this count must match.
            key = Key.GetInstance();
            mino = new Mino();
            mino.SetNextMinoSize(NEXTMINOSIZE);
            for(int k = 0; k < stageWidthSize + 8; k++)
            {
                for(int l = 0; l < stageLengthSize + 8; l++)
                {
                    // Cells left of x 4, right of x 13 or below y 23 get the wall value 8.
                    // OverlapJudge treats it as occupied, so slides and drops stop there, and the
                    // line check in Fix ignores it.
                    if( k < 4 || k >= stageWidthSize + 4 || l >= stageLengthSize + 4)
                    {
                        stage[k][l] = 8;
                    }
                    else
                    {
                        stage[k][l] = 0;
                    }
                }
            }
            nowMinoX = 7;
            // Size-4 matrices spawn one row higher than the others; the ghost offsets -3 and -2 in
            // Paint depend on these two spawn rows.
            if(mino.GetNowMino().Length == 4)
            {
                nowMinoY = 1;
            }
            else
            {
                nowMinoY = 2;
            }
            fixFlag = false;
            gameOverFlag = false;
            // Index 0 says that some row was emptied; indexes 1 to 4 each mark one of the four
            // rows checked in Fix.
            deleteFlag = new bool[5];
            for(int m = 0; m < deleteFlag.Length; m++)
            {
                deleteFlag[m] = false;
            }
            // Both times start equal, so the first game's clock starts at construction.
            nowDateTime = DateTime.Now;
            beforeDateTime = DateTime.Now;
        }

        /// <summary>
        /// シミュレーション．
        /// </summary>
        public void Run()
        {
            nowDateTime = DateTime.Now;
            // Elapsed milliseconds of the current game.
            nowTime = (nowDateTime.Ticks - beforeDateTime.Ticks) / TimeSpan.TicksPerMillisecond;
            // LPM in hundredths: each placed piece counts as 0.4 lines (four cells of a 10-wide
            // row), divided by elapsed minutes, and the 0.1 terms keep the divisor above zero. For
            // example, 10 pieces in 60000 ms give about 403.99, truncated to 403 and shown as
            // 4.03.
            nowLPM = (int)((nowLPMCount + 0.1) * 2 / 5 / ((nowTime + 0.1) / 1000 / 60) * 100);
            // From here on nowTime is in hundredths of a second, so 12345 ms becomes 1234 and is
            // shown as 12.34.
            nowTime /= 10;
            // Each pressed table key rotates, slides and drops the piece; Fix runs only after this
            // loop.
            for (int i = 0; i < 4; i++)
            {
                for(int j = 0; j < 10; j++)
                {
                    if (key.GetPressedKey(useKeyCode[i, j]))
                    {
                        // Row 0 turns the piece twice with Spin(true), row 1 turns it once, row 2
                        // leaves it, and row 3 turns it once with Spin(false).
                        switch (i)
                        {
                            case 0:
                                mino.Spin(true);
                                mino.Spin(true);
                                break;

                            case 1:
                                mino.Spin(true);
                                break;

                            case 2:
                                break;

                            case 3:
                                mino.Spin(false);
                                break;
                        }
                        // Column j shifts the piece by j - 4 from the spawn x of 7, so column 0
                        // aims the matrix at x 3 and column 9 at x 12, subject to the wall checks
                        // in Slide.
                        Slide(j - 4);
                        // HardDrop sets fixFlag, so the Fix call below locks the piece in place.
                        HardDrop();
                    }
                }
            }
            // Key code 32 (space) holds the piece; the new current matrix may differ in size, so
            // its spawn row is set again.
            if (key.GetPressedKey(32))
            {
                mino.Hold();
                if (mino.GetNowMino().Length == 4)
                {
                    nowMinoY = 1;
                }
                else
                {
                    nowMinoY = 2;
                }
            }
            if (fixFlag)
            {
                Fix();
            }
            // Delete must follow Fix, which empties the full rows and sets the flags that Delete
            // reads.
            if (deleteFlag[0])
            {
                Delete();
            }
            // Runs on every call: it checks the current piece against the stage and ends the game
            // on an overlap or at 40 lines.
            GameOver();
        }
        
        /// <summary>
        /// キーで移動が指定された方向にブロックの存在判定．
        /// </summary>
        /// <param name="slide">スライドする数．</param>
        private void Slide(int slide)
        {
            // Moves right one cell per step i; at the first step whose target i + 1 overlaps, the
            // piece stops i cells over. With slide 3 and the third cell blocked (i = 2), nowMinoX
            // grows by 2. The check does not depend on j or k, so the first pass decides each
            // step.
            if (slide > 0)
            {
                for (int i = 0; i < slide; i++)
                {
                    for (int j = 0; j < mino.GetNowMino().Length; j++)
                    {
                        for (int k = 0; k < mino.GetNowMino().Length; k++)
                        {
                            if (!OverlapJudge(mino.GetNowMino(), i + 1, 0))
                            {
                                nowMinoX += i;
                                // fixFlag is borrowed here as a stop marker that breaks out of all
                                // three loops.
                                fixFlag = true;
                                break;
                            }
                        }
                        if (fixFlag)
                        {
                            break;
                        }
                    }
                    if (fixFlag)
                    {
                        break;
                    }
                }
            }
            else if (slide < 0)
            {
                // Mirror of the move to the right: the first blocked step -i - 1 leaves the piece
                // i cells to the left.
                for (int i = 0; i < slide * -1; i++)
                {
                    for (int j = 0; j < mino.GetNowMino().Length; j++)
                    {
                        for (int k = 0; k < mino.GetNowMino().Length; k++)
                        {
                            if (!OverlapJudge(mino.GetNowMino(), -i - 1, 0))
                            {
                                nowMinoX -= i;
                                fixFlag = true;
                                break;
                            }
                        }
                        if (fixFlag)
                        {
                            break;
                        }
                    }
                    if (fixFlag)
                    {
                        break;
                    }
                }
            }
            // No step was blocked, so the full slide applies.
            if (!fixFlag)
            {
                nowMinoX += slide;
            }
            // The borrowed flag must be cleared here, or Run would fix the piece before HardDrop
            // moves it down.
            fixFlag = false;
        }

        /// <summary>
        /// ハードドロップ．
        /// </summary>
        private void HardDrop()
        {
            // Counts placed pieces for LPM.
            nowLPMCount++;
            // Looks for the first downward offset i + 1 that overlaps and moves the piece down i
            // rows; the wall rows from y 24 on end the search inside the stage.
            for (int i = 0; i < stageLengthSize + 8; i++)
            {
                for (int j = 0; j < mino.GetNowMino().Length; j++)
                {
                    for (int k = 0; k < mino.GetNowMino().Length; k++)
                    {
                        if (!OverlapJudge(mino.GetNowMino(), 0, i + 1))
                        {
                            nowMinoY += i;
                            // Tells Run to call Fix after the key loop.
                            fixFlag = true;
                            break;
                        }
                    }
                    if (fixFlag)
                    {
                        break;
                    }
                }
                if (fixFlag)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// ブロック固定．
        /// </summary>
        private void Fix()
        {
            fixFlag = false;
            int temp = 0;
            // Counts piece cells that land in rows 0..3, above the drawn field; once four do, the
            // game is lost.
            for (int i = 0; i < mino.GetNowMino().Length; i++)
            {
                for (int j = 0; j < mino.GetNowMino().Length; j++)
                {
                    if (mino.GetNowMino()[i][j] > 0)
                    {
                        if(nowMinoY + j < 4)
                        {
                            temp++;
                            if (temp == 4)
                            {
                                gameOverFlag = true;
                            }
                        }
                    }
                }
            }
            // Writes the nonzero cell values of the piece into the stage, and Paint later turns
            // them into colors through GetMinoColor.
            for (int i = 0; i < mino.GetNowMino().Length; i++)
            {
                for (int j = 0; j < mino.GetNowMino().Length; j++)
                {
                    if (mino.GetNowMino()[i][j] > 0)
                    {
                        stage[nowMinoX + i][nowMinoY + j] = mino.GetNowMino()[i][j];
                    }
                }
            }
            // Checks the four rows starting at nowMinoY. Only values 1 to 7 in columns 4..13 are
            // counted, so walls never count, and a row with all 10 cells filled is emptied at once
            // and flagged for Delete.
            for (int i = 0; i < 4; i++)
            {
                deleteCount = 0;
                for (int j = 0; j < stageWidthSize; j++)
                {
                    if (stage[j + 4][nowMinoY + i] > 0 && stage[j + 4][nowMinoY + i] < 8)
                    {
                        deleteCount++;
                    }
                    // This can only hold at the last column, once all 10 cells have been counted.
                    if (deleteCount == stageWidthSize)
                    {
                        for (int k = 0; k < stageWidthSize; k++)
                        {
                            stage[k + 4][nowMinoY + i] = 0;
                        }
                        deleteFlag[0] = true;
                        deleteFlag[i + 1] = true;
                        // Flagged rows are recorded relative to this base row, so Delete finds the
                        // row for flag i at deleteY + i - 1.
                        deleteY = nowMinoY;
                        deleteLine++;
                    }
                }
            }
            // Advances to the next piece and puts it at the spawn position.
            mino.Next();
            nowMinoX = 7;
            if (mino.GetNowMino().Length == 4)
            {
                nowMinoY = 1;
            }
            else
            {
                nowMinoY = 2;
            }
        }

        /// <summary>
        /// ライン消去．
        /// </summary>
        private void Delete()
        {
            // For each flagged row, from top to bottom, copies every cell above it one row down,
            // overwriting the emptied row, while row 0 keeps its value. Top to bottom works
            // because a shift changes only rows at or above the emptied one, so lower flagged rows
            // keep their index. Example: deleteY 18 with flags 1 and 3 shifts rows up to 18, then
            // rows up to 20.
            for(int i = 1; i < 5; i++)
            {
                if (deleteFlag[i])
                {
                    for(int j = 0; j < stageWidthSize; j++)
                    {
                        for(int k = deleteY + i - 1; k > 0; k--)
                        {
                            stage[j + 4][k] = stage[j + 4][k - 1];
                        }
                    }
                    // Each cleared row adds one to the line count that ends the game at 40.
                    nowLine++;
                    deleteFlag[i] = false;
                }
            }
            deleteFlag[0] = false;
        }

        /// <summary>
        /// ゲームオーバー処理．
        /// </summary>
        private void GameOver()
        {
            // Any overlap between a nonzero cell of the current piece, at its current position,
            // and a filled stage cell ends the game.
            for(int i = 0; i < mino.GetNowMino().Length; i++)
            {
                for(int j = 0; j < mino.GetNowMino().Length; j++)
                {
                    if(mino.GetNowMino()[i][j] > 0 && stage[nowMinoX + i][nowMinoY + j] > 0)
                    {
                        gameOverFlag = true;
                    }
                }
            }
            // Both a loss and reaching 40 lines reset the field and start a new game within the
            // same call.
            if (gameOverFlag || nowLine >= 40)
            {
                // Clears columns 4..13 in rows 0..23 and leaves the walls in place.
                for(int i = 0; i < stageWidthSize; i++)
                {
                    for(int j = 0; j < stageLengthSize + 4; j++)
                    {
                        stage[i + 4][j] = 0;
                    }
                }
                beforeLine = nowLine;
                beforeTime = nowTime;
                beforeLPM = nowLPM;
                // Restarts the clock for the next game.
                beforeDateTime = nowDateTime;
                if (nowLine >= 40)
                {
                    // A value of 0 means no record yet; the records for lowest time and highest
                    // LPM are kept separately, and only a game that reaches 40 lines can set them.
                    if (_40LineHighScoreTime == 0 || _40LineHighScoreTime > nowTime)
                    {
                        _40LineHighScoreTime = nowTime;
                    }
                    if (_40LineHighScoreLPM == 0 || _40LineHighScoreLPM < nowLPM)
                    {
                        _40LineHighScoreLPM = nowLPM;
                    }
                }
                // The per-game counters restart, while the before and record fields keep their
                // values.
                nowLine = 0;
                nowLPMCount = 0;
                nowTime = 0;
                nowLPM = 0;
                gameOverFlag = false;
            }
        }

        /// <summary>
        /// 指定したミノと指定した座標のブロックとの重なり判定．
        /// </summary>
        /// <param name="judgeMino">判定するミノ.</param>
        /// <param name="judgeX">判定するX座標．</param>
        /// <param name="judgeY">判定するY座標．</param>
        /// <returns>重なっていない場合はtrue，重なっている場合はfalse．</returns>
        private bool OverlapJudge(int[][] judgeMino, int judgeX, int judgeY)
        {
            // Returns false as soon as any nonzero piece cell, shifted by the offsets from
            // nowMinoX and nowMinoY, lands on a stage cell above 0, walls included; callers pass
            // only offsets, because the current position is always the base.
            for(int i = 0; i < judgeMino.Length; i++)
            {
                for(int j = 0; j < judgeMino.Length; j++)
                {
                    if (judgeMino[i][j] > 0)
                    {
                        if (stage[nowMinoX + i + judgeX][nowMinoY + j + judgeY] > 0)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 状態を指定したグラフィックスで描画．
        /// </summary>
        /// <param name="graphics">指定したグラフィックス．</param>
        /// <param name="clientWidth">ウィンドウの横幅．</param>
        public void Paint(Graphics graphics, int clientWidth)
        {
            // Clears the square drawing area, which the form then centers in the window.
            graphics.FillRectangle(whiteBrush, 0, 0, clientWidth, clientWidth);
            // Cell size comes from the longer stage side plus one, less a fifth. With clientWidth
            // 566: 566 / 21 = 26, less 5 gives a minoSize of 21 and a minoSpace of 4, for a stage
            // of 254 by 504 pixels at x 156, y 31.
            if (stageLengthSize >= stageWidthSize)
            {
                minoSize = clientWidth / (stageLengthSize + 1) - (clientWidth / (stageLengthSize + 1) / 5);
            }
            else
            {
                minoSize = clientWidth / (stageWidthSize + 1) - (clientWidth / (stageWidthSize + 1) / 5);
            }
            minoSpace = minoSize / 5;
            stageWidth = minoSize * stageWidthSize + minoSpace * (stageWidthSize + 1);
            stageHeight = minoSize * stageLengthSize + minoSpace * (stageLengthSize + 1);
            stageX = ((clientWidth - stageWidth) / 2);
            stageY = ((clientWidth - stageHeight) / 2);
            // A new font sized to the cell is made on each call and disposed at the end of Paint.
            font = new Font("ＭＳ Ｐｺﾞｼｯｸ",(int)(minoSize / 1.2), FontStyle.Regular);
            // Draws only the playable field, columns 4..13 and rows 4..23; cell (i, j) sits at
            // stageX + (i - 4) * (minoSize + minoSpace) + minoSpace.
            for (int i = 4; i < stageWidthSize + 4; i++)
            {
                for (int j = 4; j < stageLengthSize + 4; j++)
                {
                    if (stage[i][j] > 0)
                    {
                        tempBrush = new SolidBrush(Color.FromArgb(tempBrushAlpha, mino.GetMinoColor(stage[i][j])));
                        graphics.FillRectangle(tempBrush, stageX + ((i - 4) * (minoSize + minoSpace)) + minoSpace, stageY + ((j - 4) * (minoSize + minoSpace)) + minoSpace, minoSize, minoSize);
                        tempBrush.Dispose();
                    }
                }
            }
            // Finds the ghost's drop distance the same way HardDrop does and stores it in
            // ghostMinoY, which starts at 0.
            for (int k = 0; k < stageLengthSize + 8; k++)
            {
                for (int i = 0; i < mino.GetNowMino().Length; i++)
                {
                    for (int j = 0; j < mino.GetNowMino().Length; j++)
                    {
                        if (!OverlapJudge(mino.GetNowMino(), 0, k + 1))
                        {
                            ghostMinoY += k;
                            ghostFlag = true;
                            break;
                        }
                    }
                    if (ghostFlag)
                    {
                        break;
                    }
                }
                if (ghostFlag)
                {
                    break;
                }
            }
            // The current piece is drawn to the right of the stage, above the next queue, and its
            // ghost is drawn on the stage at its landing row. The ghost row is k + j - 3 or k + j
            // - 2 because the piece is still at its spawn row, 1 or 2, and screen row 0 is stage
            // row 4.
            for (int i = 0; i < mino.GetNowMino().Length; i++)
            {
                for (int j = 0; j < mino.GetNowMino().Length; j++)
                {
                    if (mino.GetNowMino()[i][j] > 0)
                    {
                        tempBrush = new SolidBrush(Color.FromArgb(tempBrushAlpha, mino.GetMinoColor(mino.GetNowMino()[i][j])));
                        // The ghost uses alpha 102 against 204 for solid blocks, so it shows
                        // fainter.
                        tempGhostBrush = new SolidBrush(Color.FromArgb(102, mino.GetMinoColor(mino.GetNowMino()[i][j])));
                        int tempX = stageX + stageWidth + minoSize + (i * (minoSize + minoSpace));
                        int tempY = stageY + minoSize + (j * (minoSize + minoSpace));
                        // Size-4 matrices are raised one cell and the others are moved right half
                        // a cell; the hold and next drawings use the same shift.
                        if (mino.GetNowMino().Length == 4)
                        {
                            graphics.FillRectangle(tempBrush, tempX, tempY - (minoSize + minoSpace), minoSize, minoSize);
                            graphics.FillRectangle(tempGhostBrush, stageX + ((nowMinoX - 4 + i) * (minoSize + minoSpace)) + minoSpace, stageY + ((ghostMinoY - 3 + j) * (minoSize + minoSpace)) + minoSpace, minoSize, minoSize);
                        }
                        else
                        {
                            graphics.FillRectangle(tempBrush, tempX + minoSize / 2, tempY, minoSize, minoSize);
                            graphics.FillRectangle(tempGhostBrush, stageX + ((nowMinoX - 4 + i) * (minoSize + minoSpace)) + minoSpace, stageY + ((ghostMinoY - 2 + j) * (minoSize + minoSpace)) + minoSpace, minoSize, minoSize);
                        }
                        tempBrush.Dispose();
                        tempGhostBrush.Dispose();
                    }
                }
            }
            // Reset so that the ghost search in the next Paint starts from 0.
            ghostFlag = false;
            ghostMinoY = 0;
            // The hold box, drawn to the left of the stage, appears only after a piece has been
            // held.
            if (mino.GetHoldMino() != null)
            {
                for (int i = 0; i < mino.GetHoldMino().Length; i++)
                {
                    for (int j = 0; j < mino.GetHoldMino().Length; j++)
                    {
                        if (mino.GetHoldMino()[i][j] > 0)
                        {
                            tempBrush = new SolidBrush(Color.FromArgb(tempBrushAlpha, mino.GetMinoColor(mino.GetHoldMino()[i][j])));
                            int tempX = stageX - minoSize + (i * (minoSize + minoSpace)) - (4 * (minoSize + minoSpace));
                            int tempY = stageY + minoSize + (j * (minoSize + minoSpace));
                            if(mino.GetHoldMino().Length == 4)
                            {
                                graphics.FillRectangle(tempBrush, tempX, tempY - (minoSize + minoSpace), minoSize, minoSize);
                            }
                            else
                            {
                                graphics.FillRectangle(tempBrush, tempX + minoSize / 2, tempY, minoSize, minoSize);
                            }
                            tempBrush.Dispose();
                        }
                    }
                }
            }
            // Draws NEXTMINOSIZE upcoming pieces, each group four cells below the one before,
            // starting one group below the current piece.
            for (int i = 0; i < NEXTMINOSIZE; i++)
            {
                for (int j = 0; j < mino.GetNextMino()[i].Length; j++)
                {
                    for (int k = 0; k < mino.GetNextMino()[i].Length; k++)
                    {
                        if (mino.GetNextMino()[i][j][k] > 0)
                        {
                            tempBrush = new SolidBrush(Color.FromArgb(tempBrushAlpha, mino.GetMinoColor(mino.GetNextMino()[i][j][k])));
                            int tempX = stageX + stageWidth + minoSize + (j * (minoSize + minoSpace));
                            int tempY = stageY + minoSize + ((4 * (minoSize + minoSpace)) * (i + 1)) + (k * (minoSize + minoSpace));
                            if(mino.GetNextMino()[i].Length == 4)
                            {
                                graphics.FillRectangle(tempBrush, tempX, tempY - (minoSize + minoSpace), minoSize, minoSize);
                            }
                            else
                            {
                                graphics.FillRectangle(tempBrush, tempX + minoSize / 2, tempY, minoSize, minoSize);
                            }
                            tempBrush.Dispose();
                        }
                    }
                }
            }
            // Gray bars of minoSpace thickness cover the gaps between cells: 21 horizontal and 11
            // vertical, matching the sums in stageHeight and stageWidth.
            for (int i = 0; i < stageLengthSize + 1; i++)
            {
                graphics.FillRectangle(grayBrush, stageX, stageY + i * (minoSize + minoSpace), stageWidth, minoSpace);
            }
            for (int i = 0; i < stageWidthSize + 1; i++)
            {
                graphics.FillRectangle(grayBrush, stageX + i * (minoSize + minoSpace), stageY, minoSpace, stageHeight);
            }
            // The stats are hundredths, printed as the whole part, a dot and two padded digits, so
            // an nowLPM of 403 reads 4.03 and an nowTime of 7 reads 0.07.
            graphics.DrawString("now:", font, grayBrush, 0, (minoSize + minoSpace) * 5);
            graphics.DrawString(" line: " + nowLine, font, grayBrush, minoSpace, (minoSize + minoSpace) * 6);
            graphics.DrawString(" LPM: " + nowLPM / 100 + "." + (nowLPM % 100).ToString("00"), font, grayBrush, minoSpace, (minoSize + minoSpace) * 7);
            graphics.DrawString(" time: " + nowTime / 100 + "." + (nowTime % 100).ToString("00"), font, grayBrush, minoSpace, (minoSize + minoSpace) * 8);
            graphics.DrawString("before:", font, grayBrush, 0, (minoSize + minoSpace) * 10);
            graphics.DrawString(" line: " + beforeLine, font, grayBrush, minoSpace, (minoSize + minoSpace) * 11);
            graphics.DrawString(" LPM: " + beforeLPM / 100 + "." + (beforeLPM % 100).ToString("00"), font, grayBrush, minoSpace, (minoSize + minoSpace) * 12);
            graphics.DrawString(" time: " + beforeTime / 100 + "." + (beforeTime % 100).ToString("00"), font, grayBrush, minoSpace, (minoSize + minoSpace) * 13);
            graphics.DrawString("40lineHS:", font, grayBrush, 0, (minoSize + minoSpace) * 15);
            graphics.DrawString(" LPM: " + _40LineHighScoreLPM / 100 + "." + (_40LineHighScoreLPM % 100).ToString("00"), font, grayBrush, minoSpace, (minoSize + minoSpace) * 16);
            graphics.DrawString(" time: " + _40LineHighScoreTime / 100 + "." + (_40LineHighScoreTime % 100).ToString("00"), font, grayBrush, minoSpace, (minoSize + minoSpace) * 17);
            font.Dispose();
        }
    }
}
