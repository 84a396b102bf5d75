/*
 * Plain settings for a dialog: title, message, optional Yes and No buttons with their commands,
 * and extra labelled commands. DialogActionHelper treats a null label as no button.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;


namespace Talvetix.IPS.Core
{
	/// <summary>
	/// Dialog configuration.
	/// </summary>
	public class DialogConfiguration
	{
		public string Title { get; set; }

		public string Message { get; set; }

		public string YesLabel { get; set; }
		public MvxCommand YesCommand { get; set; }

		public string NoLabel { get; set; }
		public MvxCommand NoCommand { get; set; }

		public List<Tuple<string, MvxCommand>> OtherActions { get; private set; }

		public DialogConfiguration ()
		{
			// The list starts empty and cannot be replaced from outside, so callers add to it and
			// readers need no null check.
			OtherActions = new List<Tuple<string, MvxCommand>>();
		}
	}
}
