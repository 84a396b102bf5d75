/*
 * Validates a single SealBeacon with the injected FluentValidation validator, using the same
 * two-step pattern as pair beacon validation. SetModel stores the model in a field and Validate
 * runs the validator against it. SetModel must therefore come first, and a later SetModel replaces
 * the model that every subsequent Validate sees.
 */
using FluentValidation;
using FluentValidation.Results;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Utilities;

namespace Talvetix.IPS.Core.Services
{
    public class SealBeaconValidationService : ISealBeaconValidationService, IValidationService<SealBeacon>
    {
        #region Private Fields

        private ILocalizedTextService _textService;
        private IValidator<SealBeacon> _validator;
        private SealBeacon _model;

        #endregion

        #region ISealBeaconValidationService Methods

        public void SetModel(SealBeacon model)
        {
            _model = model;
        }

        #endregion

        #region Constructor

        public SealBeaconValidationService(ILocalizedTextService textService, IValidator<SealBeacon> validator)
        {
            _textService = textService;
            _validator = validator;
        }

        #endregion

        #region IValidationService Methods

        public ValidationResult Validate()
        {
            return _validator.Validate(_model);
        }

        #endregion
    }
}
