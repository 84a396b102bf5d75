/*
 * FluentValidation rules for a login: the user name and the password must both be non-empty. Each
 * failure carries a localized message that is read from the text service once, when the validator
 * is constructed.
 */
using FluentValidation;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.Models.Domain.Validation
{
    // Taken out of model to avoid dependency on FluentValidation in data models
    public class LoginIPSValidator : AbstractValidator<LoginIPS>
    {
        private ILocalizedTextService _textService;

        public LoginIPSValidator(ILocalizedTextService textService)
        {
            _textService = textService;

            RuleFor(r => r.Credentials.UserName)
                .NotEmpty()
                .WithMessage(_textService.ErrorMessageUserName);

            RuleFor(r => r.Credentials.Password)
                .NotEmpty()
                .WithMessage(_textService.ErrorMessagePassword);   
        }
    }
}
