/*
 * Finds conversion tasks that would send music to iTunes more than once and, if the user agrees,
 * keeps the iTunes action and the music conversions only on the task whose template has the
 * highest audio bitrate. The qualifying tasks are collected, confirmed through CMessageBox,
 * stripped by RemoveDuplicates and written back into the array by TemplateId, and tasks left with
 * no conversions are dropped. The callback runs in every branch and receives the resulting array,
 * so callers must continue their work inside it rather than after the call returns.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Client.Data;
using CYDANO.Shared.Data.Gui;
using CYDANO.Business.Components.TaskProcessor;
using CYDANO.Shared.Utilities;
using Client.Controls.StandardDialogs;

namespace Client.MediaAssistance
{
	public class MediaAssistant
	{
		public void SearchForDuplicateSendToItunesEntries(GUIConversionTask[] tasks, DuplicateEntriesCallback action)
		{
			List<GUIConversionTask> duplicates = tasks.Where(task => task.MusicAdditionalAction == Client.Data.MediaTemplate.AdditionalActions.iTunes).ToList();
			duplicates = LeaveOnlyItemsWithMusic(duplicates);

			// Zero or one qualifying task is not a duplicate, so the callback runs at once with
			// the unchanged array.
			if(duplicates.Count > 1)
				CMessageBox.Current.Show("The current conversion settings will send music files to iTunes more than once. Do you want to remove duplicates?", Constants.DIALOG_TITLE, CMessageBox.DialogButton.YesNo,
					args =>
					{
						if(args.Result == CMessageBox.DialogResult.Yes)
						{
							RemoveDuplicates(duplicates);
							ReplaceOldValues(tasks, duplicates);
							// Reassigning the captured parameter means only the callback sees the
							// shortened array; the caller's own array keeps its length.
							tasks = GetEmptyEntriesRemoved(tasks);
						}
						action(tasks);
					});
			else
				action(tasks);
		}

		private List<GUIConversionTask> LeaveOnlyItemsWithMusic(List<GUIConversionTask> items)
		{
			List<GUIConversionTask> result = new List<GUIConversionTask>();

			foreach (GUIConversionTask task in items)
				foreach (ConvertationSettings conversion in task.Conversions)
					if (conversion.IsMusic())
					{
						result.Add(task);
						// Leaving the inner loop at the first music conversion adds each task at
						// most once.
						break;
					}
			return result;
		}

		private GUIConversionTask[] GetEmptyEntriesRemoved(GUIConversionTask[] tasks)
		{
			List<GUIConversionTask> clearedTotal = new List<GUIConversionTask>();

			foreach(GUIConversionTask task in tasks)
				if(task.Conversions.Count() != 0)
					clearedTotal.Add(task);

			return clearedTotal.ToArray();
		}

		private void ReplaceOldValues(GUIConversionTask[] tasks, List<GUIConversionTask> clearedDuplicates)
		{
			int index;
			foreach (GUIConversionTask clearedTask in clearedDuplicates)
			{
				index = GetIndexOfItemToReplace(tasks, clearedTask);
				if (index > -1)
					tasks[index] = clearedTask;
			}
		}

		private int GetIndexOfItemToReplace(GUIConversionTask[] tasks, GUIConversionTask clearedDuplicate)
		{
			int index = -1;
			for (int i = 0; i < tasks.Length; i++)
			{
				// The first task with the same TemplateId is chosen, so when tasks share a
				// template only the earliest slot is replaced.
				if (tasks[i].TemplateId.Equals(clearedDuplicate.TemplateId))
				{
					index = i;
					break;
				}
			}
			return index;
		}

		private void RemoveDuplicates(List<GUIConversionTask> duplicates)
		{
			int bestIndex = GetBestDuplicateIndex(duplicates);

			for (int i = 0; i < duplicates.Count; i++)
				if (i != bestIndex)
				{
					duplicates[i].MusicAdditionalAction = Client.Data.MediaTemplate.AdditionalActions.None;
					RemoveMusicSeetings(duplicates[i]);
				}
		}

		private void RemoveMusicSeetings(GUIConversionTask task)
		{
			List<ConvertationSettings> conversiongList = new List<ConvertationSettings>(task.Conversions);

			// Walking backwards keeps RemoveAt from shifting items that have not yet been checked.
			for(int i = conversiongList.Count - 1; i >= 0; i--)
				if(conversiongList[i].IsMusic())
					conversiongList.RemoveAt(i);

			task.Conversions = conversiongList.ToArray();
		}

		private int GetBestDuplicateIndex(List<GUIConversionTask> duplicates)
		{
			// Index starts at 0, so if no template's bitrate is reported bigger, the first
			// duplicate is kept. With bitrates 128, 320 and 192, index 1 wins.
			Bitrate bitrate = new Bitrate(-1);
			int index = 0;
			int counter = 0;
			foreach (GUIConversionTask task in duplicates)
			{
				// Each task's template is looked up by TemplateId to read its music bitrate.
				MediaTemplate template = new MediaProcessor().GetTemplate(task.TemplateId);

				if (ConversionUtilities.IsFirstAudioBitrateBigger(template.MusicSettings.AudioSettings.Bitrate.Value.Num, bitrate.Value.Num))
				{
					bitrate = template.MusicSettings.AudioSettings.Bitrate;
					index = counter;
				}
				counter++;
			}
			return index;
		}
	}
}
