/*
 * Declares a validator that holds a class-typed model given by SetModel and checks it, returning a
 * FluentValidation result.
 */
using FluentValidation.Results;

namespace Talvetix.IPS.Core.Contracts.Services
{
	public interface IValidationService<V> where V : class
	{
		ValidationResult Validate();
		void SetModel(V model);
	}
}
