/*
 * FluentValidation rules shared by device types: CreateDateTime must not come after
 * UpdateDateTime, DeviceType and Tam must be present, ReadLogInterval must be positive, and
 * SerialNumber and TagName must be non-empty, each reported with its localized message.
 */
using Talvetix.IPS.Core.Models.Domain;
using FluentValidation;
using Talvetix.IPS.Core.Contracts.Services;
using MvvmCross.Platform;

namespace Talvetix.IPS.Core.Models.Domain.Validation
{
    public class BaseDeviceValidator : AbstractValidator<BaseDevice>
    {
        ILocalizedTextService _textService = null;

        public BaseDeviceValidator(ILocalizedTextService textService)
        {
            _textService = textService;

            RuleFor(r => r.CreateDateTime).LessThanOrEqualTo(r => r.UpdateDateTime);
            RuleFor(r => r.DeviceType).NotNull();
            RuleFor(r => r.ReadLogInterval).GreaterThan(0);

            RuleFor(r => r.SerialNumber).NotEmpty()
                .WithMessage(_textService.ErrorMessageSerialNumber);
            RuleFor(r => r.TagName).NotEmpty()
                .WithMessage(_textService.ErrorMessageTagName);
            RuleFor(r => r.Tam).NotNull();
            // Resolved from the MvvmCross container while the constructor runs, so an
            // IValidator<Tam> must already be registered before any device validator is built.
            RuleFor(r => r.Tam).SetValidator(Mvx.Resolve<IValidator<Tam>>());
            RuleFor(r => r.UpdateDateTime).GreaterThanOrEqualTo(r => r.CreateDateTime);
        }
    }
}
