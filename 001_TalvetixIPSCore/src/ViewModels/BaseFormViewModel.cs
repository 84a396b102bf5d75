/*
 * Provides shared form behaviour for view models that edit a model checked by
 * IValidationService<V> and saved through a message round trip typed by T. Every PropertyChanged
 * raised on the instance marks the form dirty and revalidates it, and CanSave combines validity,
 * dirtiness and saving state. Save calls OnSave, which sets IsSaving and subscribes OnResponse for
 * the reply; OnResponse clears the flags and routes to OnSuccess or OnFailure. OnDone ends the
 * cycle by unsubscribing and detaching the change handler, so it has to come last.
 */
using FluentValidation.Results;
using Talvetix.IPS.Core.Messages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Talvetix.IPS.Core.Extensions;
using MvvmCross.Core.ViewModels;
using Talvetix.IPS.Core.Contracts.Services;
using System.Runtime.CompilerServices;

namespace Talvetix.IPS.Core.ViewModels
{
    public class BaseFormViewModel<T,V> : BaseViewModel where T : BaseMessage where V : class
    {
        private IMessageService<T> _messageService;
        private IValidationService<V> _validationService;
        private T _lastResponse;
        private bool _canSave;

        public BaseFormViewModel(IMessageService<T> messageService, IValidationService<V> validationService) :
            base()
        {
            IsDirty = false;
            IsValid = false;
            IsSaving = false;
            _messageService = messageService;
            _validationService = validationService;

            // Hooks the instance's own change notifications, so any raised property, including
            // those from SetProperty, feeds dirty tracking and validation.
            PropertyChanged += OnPropertyChanged;
        }

        public ValidationResult Errors { get; set; }

        public bool IsDirty { get; set; }
        public bool IsNotDirty
        {
            get { return !IsDirty; }
        }

        public bool IsValid { get; set; }
        public bool IsNotValid
        {
            get { return !IsValid; }
        }

        public bool IsSaving { get; set; }
        public bool IsNotSaving
        {
            get { return !IsSaving; }
        }

        public bool CanSave
        {
            // Computed on each read; SetProperty raises CanSave after every real change so
            // bindings read it again.
            get { return IsValid && IsDirty && IsNotSaving; }
            set { SetProperty(ref _canSave, value); }
        }

        protected T LastResponse
        {
            get { return _lastResponse; }
        }

        public MvxCommand SaveCommand
        {
            get
            {
                // A new command object is built on every read of this property.
                return new MvxCommand(async () =>
                    {
                        await Save();
                    });
            }
        }

        public MvxCommand CancelCommand
        {
            get
            {
                return new MvxCommand(async () =>
                    {
                        await OnCancel();
                    });
            }
        }

        private void OnPropertyChanged(object sender, EventArgs args)
        {
            // Revalidates the whole model on every notification, replaces Errors with the new
            // result and copies its IsValid flag.
            IsDirty = true;
            Errors = _validationService.Validate();
            IsValid = Errors.IsValid;
        }

        protected virtual async Task Save()
        {
            if (IsValid)
            {
                ResultEnum result = await OnSave();
                // A non-success result clears IsSaving so the form can be saved again.
                if (!result.IsSuccess())
                {
                    IsSaving = false;
                }
            }
        }

        protected virtual Task<ResultEnum> OnSave()
        {
            if (IsDirty)
            {
                if (SaveCommand.CanExecute())
                {
                    IsSaving = true;
                    // Subscribes OnResponse only when no subscription for T exists, so repeated
                    // saves do not stack handlers.
                    if (!_messageService.Messenger.HasSubscriptionsFor<T>())
                    {
                        _messageService.Subscribe(OnResponse);
                    }
                }
            }
            else
            {
                // Nothing changed, so the form finishes at once as complete.
                OnDone(true);
            }
            return Task.FromResult(ResultEnum.Success);
        }

        protected virtual async Task OnCancel()
        {
            await Task.Run(async () =>
                {
                    OnDone(false);
                });
        }

        protected virtual void OnResponse(T response)
        {
            _lastResponse = response;
            IsSaving = false;
            // Clearing IsDirty makes CanSave false until the next property change.
            IsDirty = false;
            if (response.IsSuccess)
            {
                OnSuccess(response);
            }
            else
            {
                OnFailure(response);
            }
        }

        protected virtual void OnSuccess(T response)
        {
            OnDone(true);
        }

        protected virtual void OnFailure(T response)
        {
            // Marks the form invalid, so CanSave stays false until a later change revalidates it.
            IsValid = false;
        }

        protected virtual void OnDone(bool complete)
        {
            _messageService.Unsubscribe();
            // Detaching stops later changes from marking the form dirty.
            PropertyChanged -= OnPropertyChanged;
        }

        protected void SetProperty<M>(Action<M> action, M oldValue, M newValue, [CallerMemberName] string propertyName = null)
        {
            // Equal values are ignored: the action is not called and nothing is raised.
            if (!EqualityComparer<M>.Default.Equals(oldValue, newValue))
            {
                action.Invoke(newValue);
                RaisePropertyChanged(propertyName);
                RaisePropertyChanged(() => CanSave);
            }
        }
    }
}
