/*
 * Validates a pairing request by requiring a non-empty PairingCode and reporting the localized
 * pairing-code message. Unlike the other device validators, it does not include the base device
 * rules.
 */
using Talvetix.IPS.Core.Models.Domain;
using FluentValidation;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.Models.Domain.Validation
{
    public class PairBeaconValidator : AbstractValidator<PairBeacon>
    {
        private ILocalizedTextService _textService = null;

        public PairBeaconValidator(ILocalizedTextService textService)
        {
            _textService = textService;

			RuleFor(r => r.PairingCode).NotEmpty()
			   .WithMessage(_textService.ErrorMessagePairingCode);
        }
    }
}
