/*
 * Adapts caller-supplied delegates to WPF's ICommand, with change notifications tied to
 * CommandManager's global requery event.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using Alnotor.Infrastructure.Forms.Properties;

namespace Alnotor.Infrastructure.Forms.WPFControls {
	public class UserCommand : ICommand {
		public delegate void ICommandOnExecute(Object parameter);
		public delegate bool ICommandOnCanExecute(Object parameter);
		private Action<Object> _execute;
		private Func<Object, Boolean> _canExecute;

		public UserCommand(Action<Object> onExecuteMethod) {
			_execute = onExecuteMethod;
		}

		public UserCommand(Action<Object> onExecuteMethod, Func<Object, Boolean> onCanExecuteMethod) {
			_execute = onExecuteMethod;
			_canExecute = onCanExecuteMethod;
		}

		/// <summary>
		/// WPF re-polls CanExecute whenever RequerySuggested fires; this class never raises that
		/// event itself.
		/// </summary>
		public event EventHandler CanExecuteChanged {
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public Boolean CanExecute(Object parameter) {
			// Without a predicate the command is always enabled.
			return _canExecute == null || _canExecute(parameter);
		}

		public void Execute(Object parameter) {
			// A null action makes execution a silent no-op.
			if (_execute != null)
				_execute(parameter);
		}
	}
}
