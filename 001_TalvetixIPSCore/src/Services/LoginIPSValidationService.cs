/*
 * Validates a LoginIPS model with the injected FluentValidation validator. SetModel stores the
 * model and Validate checks whatever was stored last, so SetModel must come first or Validate
 * passes null.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Models.Domain;
using FluentValidation.Results;
using FluentValidation;

namespace Talvetix.IPS.Core.Services
{
	public class LoginIPSValidationService : ILoginIPSValidationService
	{
		private ILocalizedTextService _textService;

		private IValidator<LoginIPS> _validator;

		private LoginIPS _model;

		public LoginIPSValidationService(ILocalizedTextService textService, IValidator<LoginIPS> validator)
		{
			_textService = textService;
			_validator = validator;
		}

		public void SetModel(LoginIPS model)
		{
			_model = model;
		}

		public ValidationResult Validate()
		{
			return _validator.Validate(_model);
		}
	}
}
