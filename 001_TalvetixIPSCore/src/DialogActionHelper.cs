/*
 * Turns a DialogConfiguration into an ordered list of label and command pairs: No first, then Yes,
 * then each other action that has a label. The list is built on first request and cached, and
 * ExecuteActionAtIndex runs the command at a position in it. Changes made to the configuration
 * after the first call are not reflected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core
{
	/// <summary>
	/// Dialog action helper.
	/// </summary>
	public class DialogActionHelper
	{
		private readonly DialogConfiguration _config;
		private IEnumerable<Tuple<string, MvxCommand>> _actions;

		public DialogActionHelper (DialogConfiguration config)
		{
			if (config == null)
				throw new ArgumentNullException ("config");

			_config = config;
		}

		public IEnumerable<Tuple<string, MvxCommand>> GetAllActions ()
		{
			// The cached list is built once, so later calls return the same list.
			if (_actions == null)
				_actions = BuildAllActionList ();

			return _actions;
		}

		public bool HasYesAction ()
		{
			return _config.YesLabel != null;
		}

		public bool HasNoAction ()
		{
			return _config.NoLabel != null;
		}

		public bool HasOtherActions ()
		{
			return _config.OtherActions.Any ();
		}

		public void ExecuteActionAtIndex (int index)
		{
			// An out-of-range index yields null and does nothing, as does an entry whose command
			// is null. With No and Yes both set, index 1 runs YesCommand.
			var action = GetAllActions ().ElementAtOrDefault (index);

			if (action != null && action.Item2 != null)
				action.Item2.Execute ();
		}

		private List<Tuple<string, MvxCommand>> BuildAllActionList ()
		{
			var actions = new List<Tuple<string, MvxCommand>> ();

			if (HasNoAction ())
				actions.Add (Tuple.Create (_config.NoLabel, _config.NoCommand));

			if (_config.YesLabel != null)
				actions.Add (Tuple.Create (_config.YesLabel, _config.YesCommand));

			// Other actions with a null label are dropped, so they take no index position.
			var otherActions = _config.OtherActions.Where (x => x.Item1 != null);
			if (otherActions.Any ())
				actions.AddRange (otherActions);

			return actions;
		}
	}
}
