/*
 * Holds one BeaconII model set through SetModel and runs the injected FluentValidation validator
 * over it on demand, returning the validator's result unchanged.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Models.Domain;
using FluentValidation;
using FluentValidation.Results;

namespace Talvetix.IPS.Core.Services
{
    public class BeaconIIValidationService : IBeaconIIValidationService
    {
        ILocalizedTextService _textService;
        IValidator<BeaconII> _validator;

        private BeaconII _model;

        public void SetModel(BeaconII model)
        {
            _model = model;
        }
       
        public BeaconIIValidationService(ILocalizedTextService textService, IValidator<BeaconII> validator)
        {
            _textService = textService;
            _validator = validator;
        }

        /// <summary>
        /// SetModel must come first, because this validates whatever model was last set, as it
        /// stands at the moment of the call.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = _validator.Validate(_model);

            return result;
        }
    }
}
