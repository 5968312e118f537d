/*
 * Turns braille, status and text-viewer messages from the Fusion message service into bindable
 * view state. The constructor subscribes to the service and builds FusionSettings, which
 * InitializeViewers and every handler read. Each braille message turns dot patterns into Unicode
 * braille strings and pairs them with the matching print text, for one line or for two in
 * multiline mode. Only the first line keeps a cursor selection, and BrailleMessageUpdated is
 * raised once both lines are set. Status messages fill fixed-width dot and text strings.
 * Text-viewer messages go through TextViewerProcessor before TextMessageUpdated fires.
 */
using System.Collections.ObjectModel;
using BrailleAndTextViewer.Services;
using BrailleAndTextViewer.Utilities;
using FSLogging;
using BrailleAndTextViewer.Models;
using BrailleAndTextViewer.Models.FusionEvents;
using BrailleAndTextViewer.Shared;

namespace BrailleAndTextViewer.ViewModels
{
	class MainViewModel : ObservableObject, INotifyViewers
	{
		private string m_brailleStatusDots = string.Empty;
		private string m_brailleStatusText = string.Empty;
		/// <summary>
		/// InitializeViewers clears these same instances and adds them back to the list rather than
		/// creating new ones, so bindings to SingleLineView and MultilineView survive a reset.
		/// </summary>
		private BrailleAndTextLineView m_singleLine = new();
		private BrailleAndTextLineView m_multiline = new();
		private TextViewerText m_textViewerText = new();
		/// <summary>
		/// One processor instance is reused for every text-viewer message.
		/// </summary>
		private readonly TextViewerProcessor m_textViewerProcessor = new();

		/// <summary>
		/// Order matters: InitializeViewers reads FusionSettings.BrailleMultilineModeEnabled, and
		/// FusionSettings stays null until InitializeFusionCommunication creates it.
		/// </summary>
		public MainViewModel()
		{
			InitializeFusionCommunication();
			InitializeViewers();
		}

		#region Event Handlers

		/// <summary>
		/// Raised after a braille message updates the line views, and also after a content or size
		/// invalidation, so listeners redraw or resize.
		/// </summary>
		public event Action BrailleMessageUpdated;
		public event Action TextMessageUpdated;
		/// <summary>
		/// Re-raised unchanged from the message service, with this view model as sender.
		/// </summary>
		public event EventHandler<TextViewerPanMessageReceivedArgs> TextViewerPanMessageReceived;

		#endregion

		#region Properties
		public string BrailleStatusDots
		{
			get => m_brailleStatusDots;
			set => SetProperty(ref m_brailleStatusDots, value);
		}
		public string BrailleStatusText
		{
			get => m_brailleStatusText;
			set => SetProperty(ref m_brailleStatusText, value);
		}

		public BrailleAndTextLineView SingleLineView
		{
			get => m_singleLine;
			set => SetProperty(ref m_singleLine, value);
		}

		public BrailleAndTextLineView MultilineView
		{
			get => m_multiline;
			set => SetProperty(ref m_multiline, value);
		}
		/// <summary>
		/// Position 0 always holds SingleLineView. Position 1 holds MultilineView only if multiline
		/// mode was on at the last InitializeViewers. The braille handler writes by these
		/// positions.
		/// </summary>
		public ObservableCollection<BrailleAndTextLineView> BrailleAndTextViewList { get; set; } = new();

		public FusionSettings FusionSettings { get; private set; }

		public TextViewerText TextViewerText
		{
			get => m_textViewerText;
			set => SetProperty(ref m_textViewerText, value);
		}

		#endregion

		#region INotifyViewers implementation

		/// <summary>
		/// Empties all braille, status and text-viewer content, rebuilds the line list from the
		/// current settings, then raises BrailleMessageUpdated so views redraw empty.
		/// </summary>
		void INotifyViewers.InvalidateContent()
		{
			Logging.FSLog(Logger.General, "Content invalidated.");
			InitializeViewers();
			BrailleMessageUpdated?.Invoke();
		}

		// This viewer should respond to the display changing by recalculating the size of the viewer.
		void INotifyViewers.InvalidateSize()
		{
			Logging.FSLog(Logger.General, "Size invalidated.");
			BrailleMessageUpdated?.Invoke();
		}

		#endregion

		#region Private Methods

		private void InitializeFusionCommunication()
		{
			Logging.FSLog(Logger.General, "Initializing Fusion Communication...");

			// ServiceLocator.Get returns null for an unregistered interface, so both services must
			// be registered before this view model is built, or the constructor throws.
			var fusionService = ServiceLocator.Get<IFusionMessageService>();

			if (fusionService == null)
			{
				throw new Exception("Failed to get Fusion message service.");
			}

			fusionService.BrailleMessageReceived += OnBrailleMessageReceived;
			fusionService.BrailleStatusMessageReceived += OnBrailleStatusMessageReceived;
			fusionService.TextViewerMessageReceived += OnTextViewerMessageReceived;
			fusionService.TextViewerPanMessageReceived += OnTextViewerPanMessageReceived;

			var fusionSettingsService = ServiceLocator.Get<IFusionSettingsService>();

			if (fusionSettingsService == null)
			{
				throw new Exception("Failed to get Fusion settings service.");
			}

			// FusionSettings receives this instance as its INotifyViewers, which gives it access
			// to InvalidateContent and InvalidateSize.
			FusionSettings = new FusionSettings(fusionSettingsService, this);
		}

		private void InitializeViewers()
		{
			Logging.FSLog(Logger.General, "Initializing Viewers...");

			BrailleStatusDots = string.Empty;
			BrailleStatusText = string.Empty;

			// Clearing first keeps repeated calls from adding the same view twice.
			BrailleAndTextViewList.Clear();

			SingleLineView.BrailleDots.Clear();
			SingleLineView.BrailleText.Clear();

			BrailleAndTextViewList.Add(SingleLineView);

			if (FusionSettings.BrailleMultilineModeEnabled)
			{
				MultilineView.BrailleDots.Clear();
				MultilineView.BrailleText.Clear();

				BrailleAndTextViewList.Add(MultilineView);
			}

			TextViewerText.Clear();
		}

		/// <summary>
		/// While the braille viewer is disabled, messages are dropped and the views keep their
		/// previous content.
		/// </summary>
		private void OnBrailleMessageReceived(object? sender, BrailleMessageReceivedArgs e)
		{
			if (!FusionSettings.BrailleViewerEnabled)
			{
				return;
			}

			if (FusionSettings.BrailleMultilineModeEnabled)
			{
				// Writes list positions 0 and 1. InitializeViewers fills both of them only while
				// multiline mode is on.
				for (int lineIndex = 0; lineIndex < 2; lineIndex++)
				{
					BrailleAndTextViewList[lineIndex].BrailleDots = UpdateBrailleDots(e.Message, lineIndex);
					BrailleAndTextViewList[lineIndex].BrailleText = UpdateBrailleText(e.Message, lineIndex);
				}
			}
			else
			{
				BrailleAndTextViewList[0].BrailleDots = UpdateBrailleDots(e.Message, 0);
				BrailleAndTextViewList[0].BrailleText = UpdateBrailleText(e.Message, 0);
			}

			BrailleMessageUpdated?.Invoke();
		}

		/// <summary>
		/// Needs both the viewer and the status cells enabled. No event is raised here, because the
		/// status properties notify through SetProperty.
		/// </summary>
		private void OnBrailleStatusMessageReceived(object? sender, BrailleStatusMessageReceivedArgs e)
		{
			if (!FusionSettings.BrailleViewerEnabled || !FusionSettings.BrailleStatusCellsEnabled)
			{
				return;
			}

			UpdateBrailleStatusDots(e.Message);
			UpdateBrailleStatusText(e.Message);
		}

		public void OnTextViewerPanMessageReceived(object? sender, TextViewerPanMessageReceivedArgs e)
		{
			TextViewerPanMessageReceived?.Invoke(this, e);
		}

		private void OnTextViewerMessageReceived(object? sender, TextViewerMessageReceivedArgs e)
		{
			if (!FusionSettings.TextViewerEnabled)
			{
				return;
			}

			// The processed result replaces TextViewerText as a whole, which raises
			// PropertyChanged before TextMessageUpdated fires.
			TextViewerText = m_textViewerProcessor.ProcessText(e.Message);
			TextMessageUpdated?.Invoke();
		}

		private BrailleText UpdateBrailleDots(FusionBrailleMessage message, int lineIndex)
		{
			if (message.DotPatterns.Count == 0)
			{
				return new BrailleText();
			}

			if (message.DotPatterns[lineIndex].Count == 0)
			{
				return new BrailleText();
			}

			string text = UnicodeBrailleUtility.StringFromDotPatterns(message.DotPatterns[lineIndex]);

			BrailleText brailleText = new()
			{
				FullText = text
			};

			if (lineIndex > 0)
			{
				return brailleText;
			}

			// Update selection
			if (message.BrailleCursorOffsets.Count > 0)
			{
				// The selection runs from the smallest to the largest cursor offset, with the end
				// clamped to the last cell. Example: offsets {2, 5} on a 10-cell line select cells
				// 2 to 5, and {8, 14} select 8 to 9. Both {12, 14}, which gives start 12 and end
				// 9, and any negative offset leave no selection.
				int selectionStart = message.BrailleCursorOffsets.Min();
				int selectionEnd = Math.Min(message.BrailleCursorOffsets.Max(), brailleText.FullText.Length - 1);

				if (selectionStart >= 0 && selectionEnd >= 0 && selectionStart <= selectionEnd)
				{
					brailleText.SelectionStartIndex = selectionStart;
					brailleText.SelectionEndIndex = selectionEnd;

					// For reasons unknown, Fusion sometimes keeps adding character after character onto the end of the braille message (possibly spaces or other whitespace).
					//  Rather than potentially munging text that should be meaningful, we are truncating these whitespace overruns just for display.
					int minLengthToInclude = selectionEnd + 1;
					// Keeps at least selectionEnd + 1 characters so selected cells are never cut.
					// With end 5, a 10-cell line ending in blanks shrinks to no fewer than 6
					// cells.
					brailleText.FullText = UnicodeBrailleUtility.CollapseTrailingWhitespace(brailleText.FullText, minLengthToInclude);
				}
			}

			return brailleText;
		}

		/// <summary>
		/// Produces exactly BrailleStatusCellCount + 1 characters. Patterns beyond the count are
		/// logged and dropped, and shorter input is padded with blank braille cells. Example: a
		/// count of 7 with 3 patterns gives 3 cells plus 5 blanks, 8 in all.
		/// </summary>
		private void UpdateBrailleStatusDots(FusionBrailleStatusMessage message)
		{
			if (message.DotPatterns.Count > FusionSettings.BrailleStatusCellCount)
			{
				Logging.FSLogWarning(Logger.General, $"StatusMessage length {message.DotPatterns.Count} exceeds StatusCellCount  {FusionSettings.BrailleStatusCellCount}");
			}

			string statusDots = UnicodeBrailleUtility.StringFromDotPatterns(message.DotPatterns);
			if (statusDots.Length > FusionSettings.BrailleStatusCellCount)
			{
				statusDots = statusDots.Substring(0, FusionSettings.BrailleStatusCellCount);
			}

			// According to Fusion.HAL.h (4/19/2024), status cells 7 and 8 are to the left and right of the arrays of text and/or dot cells.
			// So we're using index 0 and 'Status Cell Count' index (zero based count 7 and 8) as spaces.
			statusDots = statusDots.PadRight(FusionSettings.BrailleStatusCellCount + 1, UnicodeBrailleUtility.BlankCharacter);

			BrailleStatusDots = statusDots;
		}


		private void UpdateBrailleStatusText(FusionBrailleStatusMessage message)
		{
			// Cuts the text to BrailleStatusCellCount characters and then pads it with spaces to
			// one more than the count, matching the dot string's length. Example: a count of 7 and
			// a 10-character message keep 7 characters plus one space.
			int statusLength = Math.Min(FusionSettings.BrailleStatusCellCount, message.Text.Length);
			string statusText = message.Text.Substring(0, statusLength);

			// In Braille CAT5 & normal mode, status cell 7 is duplicated in cell 8.
			BrailleStatusText = statusText.PadRight(FusionSettings.BrailleStatusCellCount + 1);
		}

		private BrailleText UpdateBrailleText(FusionBrailleMessage message, int lineIndex)
		{
			if (message.Text.Count == 0)
			{
				return new BrailleText();
			}

			if (string.IsNullOrEmpty(message.Text[lineIndex]))
			{
				return new BrailleText();
			}

			BrailleText brailleText = new()
			{
				FullText = message.Text[lineIndex]
			};

			if (lineIndex > 0)
			{
				return brailleText;
			}

			// Update selection
			if (message.TextCursorOffsets.Count > 0)
			{
				int selectionStart = message.TextCursorOffsets.Min();
				// Here the end is clamped to the text length rather than the last index. Example:
				// offsets {3, 20} on 12 characters select 3 to 12.
				int selectionEnd = Math.Min(message.TextCursorOffsets.Max(), message.Text[lineIndex].Length);

				if (selectionStart >= 0 && selectionEnd >= 0 && selectionStart <= selectionEnd)
				{
					brailleText.SelectionStartIndex = selectionStart;
					brailleText.SelectionEndIndex = selectionEnd;
				}
			}

			return brailleText;
		}
		#endregion
	}
}
