/*
 * Plays an SRT subtitle file as timed text with no video. The file is parsed into a list of cues,
 * and a one-shot DispatcherTimer then alternates between showing a cue and clearing it. Each time,
 * the timer schedules itself for the next cue boundary, measured against a wall-clock origin. The
 * play position is now minus dateBegin while playing, or pausedPosition while paused. Every seek
 * (slider, ±333 ms buttons, search, resume) rebuilds that origin through a Start overload and then
 * lets Timer_Tick drive playback. ApplySubtitle updates both the text block and the cue slider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace JustSubsPlayer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One-shot timer: each tick stops it and, if cues remain, restarts it with the interval to
        /// the next cue boundary.
        /// </summary>
        DispatcherTimer timer;
        /// <summary>
        /// Current cue; while a cue is hidden it already points at the next cue to show, because
        /// Timer_Tick advances it when clearing.
        /// </summary>
        int index;

        bool active = false; //activar/desactivar subtitulo
        List<Subtitle> data;

        /// <summary>
        /// Wall-clock moment that matches position zero, so the play position is DateTime.Now minus
        /// this value.
        /// </summary>
        DateTime dateBegin;
        bool playing = false; //boton play/pause

        /// <summary>
        /// Position at which Stop() was called; while paused, Play, &lt; and &gt; continue from it.
        /// </summary>
        TimeSpan pausedPosition;

        /// <summary>
        /// Set while ApplySubtitle moves Slider1, so the resulting ValueChanged event does not
        /// restart playback at that cue.
        /// </summary>
        bool changingSliderValue = false;
        public MainWindow()
        {
            Loaded += Window_Loaded;
            StateChanged += Window_StateChanged;
            timer = new DispatcherTimer();
            changingSliderValue = false;
            InitializeComponent();
        }

        //load file
        public void LoadFile(string path)
        {
            // Parser state: lineType 0 waits for the non-empty cue number line, 1 reads the timing
            // line, and 2 gathers text until a blank line.
            data = new List<Subtitle>();

            StreamReader file = File.OpenText(path);
            TimeSpan currentTimeStart = TimeSpan.Zero, currentTimeEnd = TimeSpan.Zero, timeLast = TimeSpan.Zero; //last subtitle
            int lineType = 0; //last line
            string text = null;

            // The reader is disposed when the loop ends, or when a parse exception leaves this
            // method.
            using (file)
            while (!file.EndOfStream)
            {
                string line = file.ReadLine();

                switch (lineType)
                {
                    case 0:
                        if (!string.IsNullOrEmpty(line))
                        {
                            lineType = 1;
                        }
                        break;
                    case 1:
                        // SRT writes milliseconds after a comma, as in 00:01:02,500; with a dot,
                        // TimeSpan.Parse reads it as 1 min 2.5 s.
                        line = line.Replace(',', '.');
                        // A timing line without " --> " gives -1 here, and the Substring call
                        // below then throws.
                        int n = line.IndexOf(" --> ");

                        currentTimeStart = TimeSpan.Parse(line.Substring(0, n));
                        currentTimeEnd = TimeSpan.Parse(line.Substring(n + 5));

                        // End times never go backwards: with a previous end of 10 s, a cue timed 8
                        // s to 9 s is stretched to end at 10 s.
                        if (currentTimeEnd < timeLast)
                        {
                            currentTimeEnd = timeLast;
                        }

                        // Checked after the stretch, so only a start that lies past its own,
                        // possibly stretched, end aborts the load.
                        if (currentTimeStart > currentTimeEnd)
                        {
                            throw new Exception();
                        }

                        timeLast = currentTimeEnd;
                        lineType = 2;
                        text = string.Empty;
                        break;
                    case 2:
                        if (!string.IsNullOrEmpty(line))
                        {
                            // Lines are joined with CRLF; the Trim below removes the trailing one.
                            text = text + line + "\r\n";
                        }
                        else
                        {
                            // Italic tags are stripped because the text block shows plain text.
                            text = text.Replace("<i>", string.Empty).Replace("</i>", string.Empty).Trim();
                            data.Add(new Subtitle(currentTimeStart, currentTimeEnd, text));
                            lineType = 0;
                        }
                        break;
                }
            }

            // Keeps the last cue when the file ends without a blank line after its text.
            if (lineType == 2)
            {
                text = text.Replace("<i>", string.Empty).Replace("</i>", string.Empty).Trim();
                data.Add(new Subtitle(currentTimeStart, currentTimeEnd, text));
            }

            Slider1.Minimum = 0;
            // Each slider step is one cue index.
            Slider1.Maximum = data.Count - 1;

            Start();
        }

        public void Start()
        {
            Start(0);
        }
        public void Start(int index)
        {
            timer.Stop();

            // A file without cues has nothing to play.
            if (data.Count == 0)
            {
                Stop();
                return;
            }

            playing = true;
            // Sets the clock so the position equals this cue's start; for a cue starting at 12 s,
            // the position reads 12 s at once.
            dateBegin = DateTime.Now - data[index].timeStart;

            this.index = index;
            // Timer_Tick flips this to true, so the cue shows immediately and the timer is aimed
            // at its end.
            active = false;

            Timer_Tick();
            UpdatePlayButtonText();
        }
        public void Start(TimeSpan position)
        {
            timer.Stop();

            // Takes the last cue that has started by the position; a position before the first cue
            // gives -1, and playback stops.
            int index = data.FindLastIndex(s => s.timeStart <= position);

            if (index == -1)
            {
                Stop();
                return;
            }

            playing = true;
            this.index = index;
            dateBegin = DateTime.Now - position;

            if (position < data[index].endTime)
            {
                active = true;
                ApplySubtitle();
            }
            else
            {
                active = false;
                ApplySubtitle();
            }

            // Timer_Tick turns active back on and waits for the found cue's end, ticking again at
            // once if that end has passed. With cues at 1–3 s and 5–7 s and a position of 4 s, cue
            // 0 is cleared at once and the timer waits 1 s for cue 1.
            active = false;
            Timer_Tick();
            UpdatePlayButtonText();
        }

        /// <summary>
        /// Each call flips between showing and hiding. Showing waits for the cue's end; hiding
        /// clears the text, advances index and waits for the next cue's start.
        /// </summary>
        public void Timer_Tick()
        {
            timer.Stop();

            active = !active;
            ApplySubtitle();

            TimeSpan tsLeft;
            if (active)
            {
                tsLeft = data[index].endTime - (DateTime.Now - dateBegin);
            }
            else
            {
                // Once the last cue is hidden, playback stops and the timer is not restarted.
                if (index == data.Count - 1)
                {
                    Stop();
                    return;
                }

                tsLeft = data[index + 1].timeStart - (DateTime.Now - dateBegin);

                index += 1;
            }

            // A boundary that has already passed, as after a seek or a late tick, is handled by
            // recursing at once, so one call can pass several cues.
            if (tsLeft <= TimeSpan.Zero)
            {
                Timer_Tick();
            }
            else
            {
                timer.Interval = tsLeft;
                timer.Start();
            }
        }

        public void Stop()
        {
            timer.Stop();

            // Must run before playing is cleared, since Position reads the clock only while
            // playing.
            pausedPosition = Position();
            playing = false;
            UpdatePlayButtonText();
        }
        /// <summary>
        /// Playback position: the clock while playing, the position Stop() kept while paused.
        /// </summary>
        TimeSpan Position()
        {
            return playing ? DateTime.Now - dateBegin : pausedPosition;
        }
        public void Resume()
        {
            // Rebases the clock on the paused position, so the paused time does not count.
            Start(pausedPosition);
        }

        private void UpdatePlayButtonText()
        {
            btnPlay.Content = playing ? "Pause" : "Play";
        }

        private void Slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (changingSliderValue) return;
            // The slider value is a double, so it is rounded to the nearest cue index.
            Start((int)Math.Round(e.NewValue));
        }

        public void ApplySubtitle()
        {
            changingSliderValue = true;
            Slider1.Value = index;
            changingSliderValue = false;

            if (active)
            {
                TextBlock1.Text = data[index].text;
            }
            else
            {
                TextBlock1.Text = string.Empty;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // GetCommandLineArgs puts the program path first, so args[1] is the first user
            // argument.
            string[] args = Environment.GetCommandLineArgs();

            string file = null;
            // Exactly one argument naming an existing file is taken as the subtitle path; anything
            // else falls back to the dialog.
            if (args.Length == 2 && File.Exists(args[1]))
            {
                file = args[1];
            }

            //if args files not found
            if (file == null)
            {
                //open file dialog
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                dialog.Filter = "Subtitles|*.srt";
                dialog.ShowDialog();

                // A cancelled dialog leaves FileName empty, which counts as no file.
                file = string.IsNullOrEmpty(dialog.FileName) ? null : dialog.FileName;
            }

            //if file still not there, then close 
            if (file == null)
            {
                Application.Current.Shutdown();
                return;
            }

            //timer handler
            timer.Tick += (a, b) => Timer_Tick();

            //load file 
            LoadFile(file);

            //initial size 
            TextBlock1.FontSize = Slider2.Value;
        }

        private void Button1_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            if (playing)
            {
                Stop();
            }
            else
            {
                Resume();
            }
        }

        private void btnForward_Click(object sender, RoutedEventArgs e)
        {
            // Seeks a third of a second ahead of the live or paused position; Start also sets
            // playing, so this resumes a paused player.
            Start(Position().Add(TimeSpan.FromMilliseconds(+333)));
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Stepping back before the first cue's start finds no cue and stops playback.
            Start(Position().Add(TimeSpan.FromMilliseconds(-333)));
        }

        private void Slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TextBlock1.FontSize = e.NewValue;
        }

        private void controls_MouseEnter(object sender, MouseEventArgs e)
        {
            controls.Opacity = 1;
        }

        private void controls_MouseLeave(object sender, MouseEventArgs e)
        {
            // The controls stay faint while the pointer is away and become fully opaque under it.
            controls.Opacity = 0.2;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            btnSearch.Visibility = Visibility.Collapsed;
            InstantFind.Visibility = Visibility.Visible;
            InstantFind.Focus();
        }

        private void InstantFind_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Case-insensitive search for the first cue containing the typed text; an empty box
            // matches cue 0, so clearing it jumps to the start.
            int index = data.FindIndex(s => s.text.ToLower().Contains(InstantFind.Text.ToLower()));

            if (index == -1)
            {
                SystemSounds.Beep.Play();
            }
            else
            {
                Start(index);
            }
        }

        private void InstantFind_LostFocus(object sender, RoutedEventArgs e)
        {
            InstantFind.Visibility = Visibility.Collapsed;
            btnSearch.Visibility = Visibility.Visible;
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // A maximize is undone at once, keeping the window at its normal size.
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be moved by pressing the left button wherever this event is raised.
            DragMove();
        }
    }
}
