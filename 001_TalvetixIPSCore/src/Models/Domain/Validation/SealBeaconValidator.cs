/*
 * Validates a SealBeacon by including every base device rule through Include. It adds no rules for
 * the seal thresholds.
 */
using Talvetix.IPS.Core.Models.Domain;
using FluentValidation;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.Models.Domain.Validation
{
    public class SealBeaconValidator : AbstractValidator<SealBeacon>
    {
        ILocalizedTextService _textService = null;

        public SealBeaconValidator(ILocalizedTextService textService)
        {
            _textService = textService;

            Include(new BaseDeviceValidator(_textService));
        }
    }
}
