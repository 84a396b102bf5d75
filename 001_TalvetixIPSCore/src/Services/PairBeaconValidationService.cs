/*
 * Validates a single PairBeacon with the injected FluentValidation validator. Callers hand the
 * model to SetModel first and then call Validate, which returns the validator's result for the
 * model stored last. The instance therefore holds one model at a time, and each new SetModel
 * replaces the previous one.
 */
using FluentValidation;
using FluentValidation.Results;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Utilities;

namespace Talvetix.IPS.Core.Services
{
    public class PairBeaconValidationService : IPairBeaconValidationService, IValidationService<PairBeacon>
    {
        #region Private Fields

        private ILocalizedTextService _textService;
        private IValidator<PairBeacon> _validator;
        private PairBeacon _model;

        #endregion

        #region Constructor

        public PairBeaconValidationService(ILocalizedTextService textService, IValidator<PairBeacon> validator)
        {
            _textService = textService;
            _validator = validator;
        }

        #endregion

        #region IPairBeaconValidationService Methods

        public void SetModel(PairBeacon model)
        {
            _model = model;
        }

        public ValidationResult Validate()
        {
            return _validator.Validate(_model);
        }

        #endregion
    }
}
