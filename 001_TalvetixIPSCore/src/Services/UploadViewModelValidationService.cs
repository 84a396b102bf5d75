/*
 * Validates an UploadViewModel with the injected FluentValidation validator. SetModel stores the
 * instance and Validate runs the validator against whatever was stored last, so SetModel must be
 * called first or the validator receives null.
 */
using Talvetix.IPS.Core.ViewModels;
using FluentValidation;
using FluentValidation.Results;
using MvvmCross.Localization;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.Services
{
	/// <summary>
	/// Upload view model validation service.
	/// </summary>
	public class UploadViewModelValidationService : IUploadViewModelValidationService
	{
		private ILocalizedTextService _textService;

		private IValidator<UploadViewModel> _validator;

		private UploadViewModel _model;

		public UploadViewModelValidationService(ILocalizedTextService textService, IValidator<UploadViewModel> validator)
		{
			_textService = textService;
			_validator = validator;
		}

		public void SetModel(UploadViewModel model)
		{
			_model = model;
		}

		public ValidationResult Validate()
		{
			return _validator.Validate(_model);
		}
	}
}
