/*
 * Hosts the game in a window: each key press is passed to Key, advances Tetris by one Run and is
 * redrawn at once, and each key release is passed to Key.KeyReleased. Drawing is double-buffered
 * in two bitmaps. The first is a square sized to the shorter client side that Tetris paints into,
 * and the second covers the whole client area, where the square is centered before being copied to
 * the screen. Both buffers are rebuilt on every paint and key press so they match the current
 * window size.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TypingTetris
{
    /// <summary>
    /// TypingTetrisのフォームクラス
    /// </summary>
    public partial class TypingTetris : Form
    {
        /// <summary>
        /// テトリス本体
        /// </summary>
        private Tetris tetris;

        /// <summary>
        /// キー入力
        /// </summary>
        private Key key;

        /// <summary>
        /// 押されたキーのコード
        /// </summary>
        private int asciiCode;

        /// <summary>
        /// オフスクリーン画像
        /// </summary>
        private Image offImg;
        /// <summary>
        /// offImg2 covers the whole client area; offGraphics and offGraphics2 draw into offImg and
        /// offImg2.
        /// </summary>
        private Image offImg2;
        private Graphics offGraphics;
        private Graphics offGraphics2;
        /// <summary>
        /// Window graphics, created with CreateGraphics on each key press and disposed there.
        /// </summary>
        private Graphics graphics;

        /// <summary>
        /// 描画領域の一辺の長さ
        /// </summary>
        private int clientWidth;

        private Font font = new Font("ＭＳ Ｐｺﾞｼｯｸ", 20f, FontStyle.Regular);

        /// <summary>
        /// 白で塗潰しブラシ
        /// </summary>
        private Brush whiteBrush = new SolidBrush(Color.White);

        /// <summary>
        /// 黒で塗潰しブラシ
        /// </summary>
        private Brush blackBrush = new SolidBrush(Color.Black);

        /// <summary>
        /// TypingTetrisクラスの新しいインスタンスを初期化します。
        /// </summary>
        public TypingTetris()
        {
            InitializeComponent();
            tetris = new Tetris();
            key = Key.GetInstance();
            // Uses the height as the square's side when the window is wider than it is tall, and
            // the width otherwise; the comparison uses the outer Width and Height, but the side
            // comes from ClientSize.
            if (this.Width > this.Height)
            {
                clientWidth = ClientSize.Height;
            }
            else
            {
                clientWidth = ClientSize.Width;
            }
            // A square buffer for Tetris.Paint, and a buffer the size of the client area to center
            // it in.
            offImg = new Bitmap(clientWidth, clientWidth);
            offGraphics = Graphics.FromImage(offImg);
            offImg2 = new Bitmap(ClientSize.Width, ClientSize.Height);
            offGraphics2 = Graphics.FromImage(offImg2);
        }

        /// <summary>
        /// フォーム上に描画処理を行います。
        /// </summary>
        /// <param name="e">PaintイベントのPaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.Width > this.Height)
            {
                clientWidth = ClientSize.Height;
            }
            else
            {
                clientWidth = ClientSize.Width;
            }
            // The old buffers are disposed before new ones sized to the current client area
            // replace them, so a resized window is drawn at its new size.
            offGraphics.Dispose();
            offImg.Dispose();
            offGraphics2.Dispose();
            offImg2.Dispose();
            offImg = new System.Drawing.Bitmap(clientWidth, clientWidth);
            offGraphics = System.Drawing.Graphics.FromImage(offImg);
            offImg2 = new System.Drawing.Bitmap(ClientSize.Width, ClientSize.Height);
            offGraphics2 = System.Drawing.Graphics.FromImage(offImg2);
            base.OnPaint(e);
            // Tetris draws the square, which is then centered in a white full-window image and
            // copied out in one DrawImage.
            tetris.Paint(offGraphics, clientWidth);
            offGraphics2.FillRectangle(whiteBrush, 0, 0, ClientSize.Width, ClientSize.Height);
            offGraphics2.DrawImage(offImg, ((ClientSize.Width - clientWidth) / 2), ((ClientSize.Height - clientWidth) / 2));
            e.Graphics.DrawImage(offImg2, 0, 0);
        }
        
        /// <summary>
        /// フォーム上でKeyDownイベントが発生したときに伴う処理を行います。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">KeyDownイベントのKeyEventArgs</param>
        private void TypingTetris_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.Width > this.Height)
            {
                clientWidth = ClientSize.Height;
            }
            else
            {
                clientWidth = ClientSize.Width;
            }
            offGraphics.Dispose();
            offImg.Dispose();
            offGraphics2.Dispose();
            offImg2.Dispose();
            offImg = new System.Drawing.Bitmap(clientWidth, clientWidth);
            offGraphics = System.Drawing.Graphics.FromImage(offImg);
            offImg2 = new System.Drawing.Bitmap(ClientSize.Width, ClientSize.Height);
            offGraphics2 = System.Drawing.Graphics.FromImage(offImg2);
            // Maps the OEM keys to the codes 59, 44, 46 and 47 that appear in the Tetris key
            // table, and any other key passes its KeyValue; KeyUp uses the same mapping, so a
            // release names the same code as its press.
            switch (e.KeyCode)
            {
                case Keys.Oemplus:
                    asciiCode = 59;
                    break;

                case Keys.Oemcomma:
                    asciiCode = 44;
                    break;

                case Keys.OemPeriod:
                    asciiCode = 46;
                    break;

                case Keys.OemQuestion:
                    asciiCode = 47;
                    break;

                default:
                    asciiCode = e.KeyValue;
                    break;
            }
            // The press must reach Key before Run, which reads pressed keys from it.
            key.KeyPressed(asciiCode);
            tetris.Run();
            tetris.Paint(offGraphics, clientWidth);
            // Draws straight to the window instead of waiting for a Paint event.
            graphics = CreateGraphics();
            offGraphics2.FillRectangle(whiteBrush, 0, 0, ClientSize.Width, ClientSize.Height);
            offGraphics2.DrawImage(offImg, ((ClientSize.Width - clientWidth) / 2), ((ClientSize.Height - clientWidth) / 2));
            graphics.DrawImage(offImg2, 0, 0);
            graphics.Dispose();
        }

        /// <summary>
        /// フォーム上でKeyUpイベントが発生したときに伴う処理を行います。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">KeyUpイベントのKeyEventArgs</param>
        private void TypingTetris_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Oemplus:
                    asciiCode = 59;
                    break;

                case Keys.Oemcomma:
                    asciiCode = 44;
                    break;

                case Keys.OemPeriod:
                    asciiCode = 46;
                    break;
                case Keys.OemQuestion:
                    asciiCode = 47;
                    break;
                 
                default:
                    asciiCode = e.KeyValue;
                    break;
            }
            // Reports the release with the same code the press used.
            key.KeyReleased(asciiCode);
        }
    }
}
