using System.Drawing;
using System.Windows.Forms;

namespace HyperLyrics
{
	/// <summary>
	/// The playback view: the lyrics entry being sung, in bold, between the entries before and
	/// after it in grey. Form1 hands it the lyrics and calls SetTime with the play time.
	/// </summary>
	public class LyricsViewControl : Control
	{
		private Lyrics3v2 myLyricsData;
		// Index in lyricsData.Data of the entry shown as current; -1 before the first entry's time.
		private int currentIndex = -1;
		// The entry shown as current: a reparse puts new entries at the same index.
		private timedLyricsString currentEntry;

		public LyricsViewControl()
		{
			this.DoubleBuffered = true;
			this.ResizeRedraw = true;
		}

		public Lyrics3v2 lyricsData
		{
			get { return myLyricsData; }
			set
			{
				myLyricsData = value;
				currentIndex = -1;
				Invalidate();
			}
		}

		/// <summary>
		/// Makes current the entry with the latest time at or before the given seconds; the entries
		/// are sorted by time. Repaints only when the entry shown changes.
		/// </summary>
		public void SetTime(double seconds)
		{
			int index = -1;
			if (myLyricsData != null)
				for (int i = 0; i < myLyricsData.Data.Count && myLyricsData.Data[i].time <= seconds; i++)
					index = i;

			timedLyricsString entry = index < 0 ? null : myLyricsData.Data[index];
			if (index == currentIndex && entry == currentEntry) return;
			currentIndex = index;
			currentEntry = entry;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (myLyricsData == null) return;

			int third = ClientSize.Height / 3;
			using (Font bold = new Font(Font, FontStyle.Bold))
			{
				DrawEntry(e.Graphics, currentIndex - 1, Font, SystemColors.GrayText, 0, third);
				DrawEntry(e.Graphics, currentIndex, bold, ForeColor, third, third);
				DrawEntry(e.Graphics, currentIndex + 1, Font, SystemColors.GrayText, 2 * third, third);
			}
		}

		private void DrawEntry(Graphics g, int index, Font font, Color color, int top, int height)
		{
			if (index < 0 || index >= myLyricsData.Data.Count) return;
			Rectangle area = new Rectangle(0, top, ClientSize.Width, height);
			TextRenderer.DrawText(g, myLyricsData.Data[index].text.Trim(), font, area, color,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
		}
	}
}
