/*
 * FluentValidation rules for a Tam. Radio id and serial number must be non-empty and use localized
 * messages, and both timestamps must be set, with UpdateDateTime no earlier than CreateDateTime.
 */
using Talvetix.IPS.Core.Contracts.Services;
using FluentValidation;

namespace Talvetix.IPS.Core.Models.Domain.Validation
{
    /// <summary>
    /// Tam validator.
    /// </summary>
    public class TamValidator : AbstractValidator<Tam>
    {
        private ILocalizedTextService _textService;

        /// <summary>
        /// Initializes a new instance of the <see cref="Talvetix.IPS.Core.Models.Domain.Validation.TamValidator"/> class.
        /// </summary>
        /// <param name="textService">Text service.</param>
        public TamValidator(ILocalizedTextService textService)
        {
            _textService = textService;

            // NotEmpty on a DateTime rejects the default value. This rule has no WithMessage, so
            // FluentValidation's own message is used.
            RuleFor(r => r.CreateDateTime).NotEmpty();

            RuleFor(r => r.RadioId)
                .NotEmpty()
                .WithMessage(_textService.ErrorMessageRadioId);

            RuleFor(r => r.SerialNumber)
                .NotEmpty()
                .WithMessage(_textService.ErrorMessageSerialNumber);

            // The comparison reads CreateDateTime from the same instance. An update stamped before
            // creation fails even when both values are set.
            RuleFor(r => r.UpdateDateTime)
                .NotEmpty()
                .GreaterThanOrEqualTo(r => r.CreateDateTime);
        }
    }
}
