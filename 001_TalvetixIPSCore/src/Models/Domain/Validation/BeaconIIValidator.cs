/*
 * Validates a BeaconII by including every base device rule through Include. It adds no rules of
 * its own for the thresholds.
 */
using Talvetix.IPS.Core.Models.Domain;
using FluentValidation;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.Models.Domain.Validation
{
    public class BeaconIIValidator : AbstractValidator<BeaconII>
    {
        private ILocalizedTextService _textService = null;

        public BeaconIIValidator(ILocalizedTextService textService)
        {
            _textService = textService;

            Include(new BaseDeviceValidator(_textService));
        }
    }
}
