using Talvetix.IPS.Core.ViewModels;
using FluentValidation;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Models.IPS;

namespace Talvetix.IPS.Core.Models.Domain.Validation
{
    // Taken out of view model to avoid dependency on FluentValidation in data models
    public class UploadViewModelValidator : AbstractValidator<UploadViewModel>
    {
        private ILocalizedTextService _textService;

        public UploadViewModelValidator(ILocalizedTextService textService)
        {
            _textService = textService;

            // Each selection is checked twice: it must be present, and it must not be the
            // placeholder "select" entry whose Id the picker shows first.
            RuleFor(r => r.Customer)
                .NotEmpty()
                .WithMessage(_textService.ErrorMessageCustomer);

            // Both rules share one message, so a null Customer and the placeholder Customer look
            // the same to the user; the Id rules run only for a selection that is present.
            RuleFor(r => r.Customer.Id)
                .NotEqual(Customer.GetSelectCustomer().Id)
                .WithMessage(_textService.ErrorMessageCustomer)
                .When(r => r.Customer != null);

            RuleFor(r => r.Plant)
                .NotEmpty()
                .WithMessage(_textService.ErrorMessagePlant);

            // The placeholder Id is fetched once, when the validator is built, and is compared by
            // Id only.
            RuleFor(r => r.Plant.Id)
                .NotEqual(Plant.GetSelectPlant().Id)
                .WithMessage(_textService.ErrorMessagePlant)
                .When(r => r.Plant != null);

            RuleFor(r => r.Unit)
                .NotEmpty()
                .WithMessage(_textService.ErrorMessageUnit);

            RuleFor(r => r.Unit.Id)
                .NotEqual(Unit.GetSelectUnit().Id)
                .WithMessage(_textService.ErrorMessageUnit)
                .When(r => r.Unit != null);

            RuleFor(r => r.Equipment)
                .NotEmpty()
                .WithMessage(_textService.ErrorMessageEquipment);
            
            // Equipment follows the same present-and-not-placeholder rule as Customer, Plant and
            // Unit above.
            RuleFor(r => r.Equipment.Id)
                .NotEqual(Equipment.GetSelectEquipment().Id)
                .WithMessage(_textService.ErrorMessageEquipment)
                .When(r => r.Equipment != null);
        }
    }
}
