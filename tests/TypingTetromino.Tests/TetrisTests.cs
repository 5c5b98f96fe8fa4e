/*
 * Tests the Tetris engine, its form, and the Mino and Key helpers. A static helper registers a key
 * on the shared Key instance and then calls Tetris.Run. Private state such as the stage grid, the
 * current Mino and the score fields is read and written by reflection, so tests can place blocks
 * and check results without going through the screen. Paint tests render into a 566-pixel bitmap
 * and count non-white pixels at computed positions. Tests that end a game sleep first so that
 * elapsed time is large enough for the time assertions.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TypingTetris;
using Xunit;

// Key はプログラムに一つなので、テストは一つずつ動かす
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TypingTetromino.Tests
{
    /// <summary>
    /// フォームと同じ手順でゲームを動かし、状態を読むための補助
    /// </summary>
    static class Game
    {
        /// <summary>
        /// キーを押してシミュレーションを進める．
        /// </summary>
        public static void Type(Tetris tetris, char key)
        {
            // The key has to be registered before Run, because Run is the step that makes the game
            // react to it.
            Key.GetInstance().KeyPressed(key);
            tetris.Run();
        }

        public static T Field<T>(Tetris tetris, string name)
        {
            // Reads a private instance field by name. A misspelled name makes GetField return
            // null, so the GetValue call throws NullReferenceException. T must match the field's
            // stored type or the cast fails.
            return (T)typeof(Tetris).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tetris);
        }

        public static Mino Mino(Tetris tetris)
        {
            return Field<Mino>(tetris, "mino");
        }

        /// <summary>
        /// 表示されるマス (列 0-9, 行 0-19) の値．
        /// </summary>
        public static int Cell(Tetris tetris, int col, int row)
        {
            // The stage array is indexed [column][row] with a 4-cell margin on both axes, so
            // visible cell (0,0) is stage[4][4] and (9,19) is stage[13][23].
            return Field<int[][]>(tetris, "stage")[col + 4][row + 4];
        }

        public static void SetCell(Tetris tetris, int col, int row, int value)
        {
            Field<int[][]>(tetris, "stage")[col + 4][row + 4] = value;
        }

        /// <summary>
        /// 値が入っている表示マスを "列,行" で並べる．
        /// </summary>
        public static string Cells(Tetris tetris, int value)
        {
            // Rows are the outer loop, so cells come out top to bottom and left to right within a
            // row, e.g. "4,18 5,18 4,19 5,19". No match gives an empty string.
            return string.Join(" ", from row in Enumerable.Range(0, 20)
                                    from col in Enumerable.Range(0, 10)
                                    where Cell(tetris, col, row) == value
                                    select col + "," + row);
        }

        /// <summary>
        /// ミノの種別 (ブロックの値 1-7)．
        /// </summary>
        public static int Kind(int[][] mino)
        {
            // Takes the largest value in the matrix. This identifies the kind only while every
            // block of a mino carries the same value and empty cells are 0.
            return mino.SelectMany(column => column).Max();
        }

        /// <summary>
        /// 現在のミノが指定した種別であるゲームを始める．
        /// </summary>
        public static Tetris NewGame(int kind)
        {
            Tetris tetris = new Tetris();
            // Each new Tetris deals its own first mino, so the loop keeps creating games until the
            // wanted kind comes up. It gives up after 1000 tries and returns the last game either
            // way.
            for (int i = 0; i < 1000 && Kind(Mino(tetris).GetNowMino()) != kind; i++)
            {
                tetris = new Tetris();
            }
            return tetris;
        }

        /// <summary>
        /// 一ラインずつ、ステージを空にして現在のミノの最下段だけが空くように最下行を埋め、g で落として消す．
        /// </summary>
        public static void ClearLines(Tetris tetris, int count)
        {
            for (int line = 0; line < count; line++)
            {
                int[][] mino = Mino(tetris).GetNowMino();
                // Finds the lowest row index of the mino matrix that holds any block, which is the
                // row that will touch the floor.
                int bottom = Enumerable.Range(0, mino.Length).Last(j => mino.Any(column => column[j] > 0));
                for (int col = 0; col < 10; col++)
                {
                    for (int row = 0; row < 20; row++)
                    {
                        // Lines up stage column c with matrix column c - 3, which places the
                        // mino's column 0 at visible column 3 when it drops unturned. Cells under
                        // the mino's lowest blocks stay empty.
                        bool hole = col - 3 >= 0 && col - 3 < mino.Length && mino[col - 3][bottom] > 0;
                        // Every other cell is cleared, so the bottom row is missing exactly the
                        // mino's footprint and nothing else can stop the drop.
                        SetCell(tetris, col, row, row == 19 && !hole ? 1 : 0);
                    }
                }
                // G drops the mino without turning it (see the G case of the key test), filling
                // row 19 so that each pass clears one line.
                Type(tetris, 'G');
            }
        }
    }

    /// <summary>
    /// Whole-game behaviour: painting, form image handling, key moves, hold, line clears and game
    /// endings.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// 新しいゲームは空のステージ、現在のミノと三つのネクストミノ、数値を描く．
        /// </summary>
        [Fact]
        public void StartPaintsEmptyStageNowMinoAndThreeNextMinos()
        {
            Tetris tetris = new Tetris();
            Bitmap bitmap = new Bitmap(566, 566);
            Graphics graphics = Graphics.FromImage(bitmap);
            tetris.Paint(graphics, 566);

            // 幅 566 ではマスは 21 ドット、間隔 4 ドット、ステージの左上は (156, 31)
            int white = Color.White.ToArgb();
            // Samples the pixel 14 dots into each 25-dot cell pitch, which lands inside the 21-dot
            // square.
            int paintedCells = (from row in Enumerable.Range(0, 20)
                                from col in Enumerable.Range(0, 10)
                                where bitmap.GetPixel(156 + col * 25 + 14, 31 + row * 25 + 14).ToArgb() != white
                                select row).Count();
            // Counts every non-white pixel from x=410 to the right edge, where only the minos
            // beside the stage are drawn.
            int minoPixels = (from x in Enumerable.Range(410, 156)
                              from y in Enumerable.Range(0, 566)
                              where bitmap.GetPixel(x, y).ToArgb() != white
                              select x).Count();
            bool figures = (from x in Enumerable.Range(0, 150)
                            from y in Enumerable.Range(0, 566)
                            select bitmap.GetPixel(x, y).ToArgb()).Any(argb => argb != white);

            // ステージにはゴーストの 4 マスだけ、右には 4 ミノ分の 16 マス
            Assert.Equal(4, paintedCells);
            // 16 × 21 × 21 = 7056, so the count matches only if every cell is a solid square with
            // no extra pixels around it.
            Assert.Equal(16 * 21 * 21, minoPixels);
            Assert.True(figures);

            // 描画ごとに作るブラシとフォントは描画の後に解放している
            Assert.Throws<ArgumentException>(() => graphics.FillRectangle(Game.Field<Brush>(tetris, "tempBrush"), 0, 0, 1, 1));
            // Using a disposed Brush or Font in a Graphics call throws ArgumentException, so these
            // checks fail if Paint keeps them alive.
            Assert.Throws<ArgumentException>(() => graphics.DrawString("0", Game.Field<Font>(tetris, "font"), Brushes.Black, 0, 0));
        }

        /// <summary>
        /// フォームは再描画とキー入力のたびに、前のオフスクリーン画像を解放して作り直す．
        /// </summary>
        [Fact]
        public void FormRepaintAndTypedKeyReleaseOldOffscreenImages()
        {
            using (Form form = new global::TypingTetris.TypingTetris())
            {
                BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                // Reads both offscreen image fields on every call, so first and second hold the
                // instances from before and after the repaint.
                Func<Image[]> images = () => new[] { "offImg", "offImg2" }.Select(name => (Image)form.GetType().GetField(name, flags).GetValue(form)).ToArray();
                Image[] first = images();
                // OnPaint is protected and is called through reflection with a 1×1 bitmap
                // graphics, since the form is never shown.
                form.GetType().GetMethod("OnPaint", flags).Invoke(form, new object[] { new PaintEventArgs(Graphics.FromImage(new Bitmap(1, 1)), Rectangle.Empty) });
                Image[] second = images();
                // The key handler receives Keys.G and must replace the images made by the repaint.
                form.GetType().GetMethod("TypingTetris_KeyDown", flags).Invoke(form, new object[] { form, new KeyEventArgs(Keys.G) });

                // 解放した画像は幅を読むと例外になる
                foreach (Image image in first.Concat(second))
                {
                    Assert.Throws<ArgumentException>(() => image.Width);
                }
            }
        }

        /// <summary>
        /// キーの段でミノを回し、列でずらして (壁で止まる) 落とす．次のミノが現在のミノになる．
        /// </summary>
        [Theory]
        [InlineData('1', "", "0,18 1,18 2,18 1,19")]       // 半回転、左の壁で止まる
        [InlineData('P', "", "9,17 8,18 9,18 9,19")]       // 左回転、右端へ
        [InlineData('G', "4,19", "4,17 3,18 4,18 5,18")]   // 回さず、積んだブロックの上に
        [InlineData('Z', "", "0,17 0,18 1,18 0,19")]       // 右回転、左端へ
        [InlineData(';', "", "8,18 7,19 8,19 9,19")]       // 回さず、右の壁で止まる
        public void TypedKeyTurnsSlidesAndDropsMino(char key, string block, string expected)
        {
            // Starting from a known kind fixes the expected cells for each key.
            Tetris tetris = Game.NewGame(7);
            foreach (string cell in block.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                // Each "col,row" in block gets value 1, which differs from the mino's 7, so
                // Cells(tetris, 7) lists only the dropped mino.
                Game.SetCell(tetris, int.Parse(cell.Split(',')[0]), int.Parse(cell.Split(',')[1]), 1);
            }
            // Captured before the key, so the last check shows the queue moved forward by exactly
            // one.
            int[][] next = Game.Mino(tetris).GetNextMino()[0];

            Game.Type(tetris, key);

            Assert.Equal(expected, Game.Cells(tetris, 7));
            // Assert.Equal compares the jagged arrays element by element, so this checks the shape
            // rather than the identity.
            Assert.Equal(next, Game.Mino(tetris).GetNowMino());
        }

        /// <summary>
        /// Space でホールドし、落とすまでの二度目は何もせず、落とした後は入れ替える．
        /// </summary>
        [Fact]
        public void SpaceHoldsOncePerDropAndSwapsBack()
        {
            Tetris tetris = new Tetris();
            Mino mino = Game.Mino(tetris);
            int[][] first = mino.GetNowMino();
            int[][] next = mino.GetNextMino()[0];

            Game.Type(tetris, ' ');
            // Hold keeps the very array that was current.
            Assert.Same(first, mino.GetHoldMino());
            Assert.Equal(next, mino.GetNowMino());

            int[][] now = mino.GetNowMino();
            // A second Space before any drop must change neither the held mino nor the current
            // one.
            Game.Type(tetris, ' ');
            Assert.Same(first, mino.GetHoldMino());
            Assert.Same(now, mino.GetNowMino());

            Game.Type(tetris, 'G');
            int[][] afterDrop = mino.GetNowMino();
            // After a drop, hold works again and swaps the current mino with the held one.
            Game.Type(tetris, ' ');
            Assert.Same(first, mino.GetNowMino());
            Assert.Same(afterDrop, mino.GetHoldMino());
        }

        /// <summary>
        /// 揃った行は消え、上の行が落ち、ライン数が増える (二行同時も)．
        /// </summary>
        [Theory]
        [InlineData(1, "4,19 5,19")]
        [InlineData(2, "")]
        public void FullRowsAreClearedAndCounted(int rows, string expectedOMino)
        {
            // O ミノは g で列 4,5 の最下 2 行に入る．その上の行に目印のブロック (値 3) を置く
            Tetris tetris = Game.NewGame(2);
            // Fills the bottom rows except columns 4 and 5 so that only the O mino completes them:
            // rows = 1 fills row 19, rows = 2 fills rows 18 and 19.
            for (int row = 20 - rows; row < 20; row++)
            {
                foreach (int col in new[] { 0, 1, 2, 3, 6, 7, 8, 9 })
                {
                    Game.SetCell(tetris, col, row, 1);
                }
            }
            // The marker sits just above the filled rows. After clearing it must fall by rows and
            // end at 0,19.
            Game.SetCell(tetris, 0, 19 - rows, 3);

            Game.Type(tetris, 'G');

            // No value-1 block is left, which shows every filled row was removed.
            Assert.Equal("", Game.Cells(tetris, 1));
            // With one row, the O's lower half is cleared and its upper half falls into row 19.
            // With two rows the whole O is cleared.
            Assert.Equal(expectedOMino, Game.Cells(tetris, 2));
            Assert.Equal("0,19", Game.Cells(tetris, 3));
            Assert.Equal(rows, Game.Field<int>(tetris, "nowLine"));
        }

        /// <summary>
        /// 積み上がって上に届くとゲームオーバー：ステージを空にし、今の数値を一つ前のゲームへ移す．
        /// </summary>
        [Fact]
        public void StackReachingTopEndsGame()
        {
            Tetris tetris = new Tetris();
            // Clears one line first so there is a nonzero line count to carry into the before
            // fields.
            Game.ClearLines(tetris, 1);
            // Columns 3 to 6 are filled top to bottom, so the stack reaches the top on this drop.
            for (int col = 3; col < 7; col++)
            {
                for (int row = 0; row < 20; row++)
                {
                    Game.SetCell(tetris, col, row, 1);
                }
            }
            Thread.Sleep(30);

            Game.Type(tetris, 'G');

            // 200 is all 10 × 20 visible cells at value 0.
            Assert.Equal(200, Game.Cells(tetris, 0).Split(' ').Length);
            Assert.Equal(1, Game.Field<int>(tetris, "beforeLine"));
            Assert.True(Game.Field<int>(tetris, "beforeLPM") > 0);
            Assert.True(Game.Field<long>(tetris, "beforeTime") >= 3);
            Assert.Equal(0, Game.Field<int>(tetris, "nowLine"));
            Assert.Equal(0, Game.Field<int>(tetris, "nowLPM"));
            Assert.Equal(0L, Game.Field<long>(tetris, "nowTime"));
        }

        /// <summary>
        /// 40 ラインでゲームが終わり、40 ラインのタイムと LPM を記録する．
        /// </summary>
        [Fact]
        public void FortyLinesEndGameAndSetHighScore()
        {
            Tetris tetris = new Tetris();
            Thread.Sleep(30);
            // After 39 lines the game is still running, so nothing has been moved into the before
            // fields yet.
            Game.ClearLines(tetris, 39);
            Assert.Equal(0, Game.Field<int>(tetris, "beforeLine"));

            // The 40th line ends the game.
            Game.ClearLines(tetris, 1);

            Assert.Equal(40, Game.Field<int>(tetris, "beforeLine"));

            Assert.Equal(200, Game.Cells(tetris, 0).Split(' ').Length);
            Assert.Equal(0, Game.Field<int>(tetris, "nowLine"));
            Assert.True(Game.Field<long>(tetris, "_40LineHighScoreTime") >= 3);
            // In the first completed 40-line game, the record equals that game's own time and LPM.
            Assert.Equal(Game.Field<long>(tetris, "beforeTime"), Game.Field<long>(tetris, "_40LineHighScoreTime"));
            Assert.Equal(Game.Field<int>(tetris, "beforeLPM"), Game.Field<int>(tetris, "_40LineHighScoreLPM"));
        }
    }

    /// <summary>
    /// Scoring record, mino order and key reporting rules.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// 40 ラインの記録は速いタイムと高い LPM を残し、遅いゲームでは変わらない．
        /// </summary>
        [Fact]
        public void SlowerFortyLinesKeepBestScore()
        {
            Tetris tetris = new Tetris();
            for (int game = 0; game < 2; game++)
            {
                // The first game waits 30 ms and the second waits a full second, so the second is
                // slower. Both run on one Tetris, so the record from the first carries over.
                Thread.Sleep(game == 0 ? 30 : 1000);
                Game.ClearLines(tetris, 40);
            }

            // The before fields hold the slower second game, which must not have replaced the
            // record.
            Assert.True(Game.Field<long>(tetris, "beforeTime") > Game.Field<long>(tetris, "_40LineHighScoreTime"));
            Assert.True(Game.Field<int>(tetris, "beforeLPM") < Game.Field<int>(tetris, "_40LineHighScoreLPM"));
        }

        /// <summary>
        /// ミノは七つごとに七種類すべてが出る．
        /// </summary>
        [Fact]
        public void EverySevenMinosAreTheSevenKinds()
        {
            Mino mino = new Mino();
            mino.SetNextMinoSize(3);
            // Three consecutive groups of seven are checked from the very first mino, so each
            // group has to line up with a full set of kinds.
            for (int bag = 0; bag < 3; bag++)
            {
                int[] kinds = new int[7];
                for (int i = 0; i < 7; i++)
                {
                    kinds[i] = Game.Kind(mino.GetNowMino());
                    mino.Next();
                }
                // Sorting ignores the order inside a group and checks only that each kind appears
                // exactly once.
                Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, kinds.OrderBy(kind => kind));
            }
        }

        /// <summary>
        /// キーの押下は一度だけ報告される．
        /// </summary>
        [Fact]
        public void KeyReportsPressOnce()
        {
            Key key = Key.GetInstance();
            key.KeyPressed('Q');
            Assert.True(key.GetPressedKey('Q'));
            // The second read returns false because the first read consumed the press.
            Assert.False(key.GetPressedKey('Q'));
        }
    }
}
