/*
 * Checks the text typed into a numeric settings field by passing it, with a numeric range, through
 * an ordered list of rule objects chosen by field type. Validate switches on TextFieldEnum to a
 * private helper, and each helper runs its list's rules in order without returning a result. The
 * lists are built once in the constructor, and several fields share one list instance.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Contracts.Validations;
using Talvetix.IPS.Core.Validations;
using System;
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Services
{
    public class TextFieldValidationService : ITextFieldValidationService
    {
        /// <summary>
        /// Each field holds the ordered rules for one kind of text field; some refer to the same
        /// list object, so changing one list's contents changes every field that shares it.
        /// </summary>
        private readonly List<ITextFieldValidationRule> ReadingsPerAverageRules;
        private readonly List<ITextFieldValidationRule> AlarmResetIntervalRules;
        private readonly List<ITextFieldValidationRule> RunTimeRules;
        private readonly List<ITextFieldValidationRule> VibrationAveragingRules;
        private readonly List<ITextFieldValidationRule> AxisVibrationThresholdRules;
        private readonly List<ITextFieldValidationRule> ReadingsDaysRules;
        private readonly List<ITextFieldValidationRule> NoiseReductionRules;
        private readonly List<ITextFieldValidationRule> HighTemperatureThresholdRules;
        private readonly List<ITextFieldValidationRule> RuntimeVibrationThresholdRules;
        private readonly List<ITextFieldValidationRule> ReadIntervalRules;

        public TextFieldValidationService()
        {
            // When construction ends, ReadingsPerAverageRules alone holds this list: an empty
            // check followed by a range check.
            ReadingsPerAverageRules = ReadIntervalRules = new List<ITextFieldValidationRule>
            {
                new TextFieldNoEmptyValidationRule(),
                new TextFieldRangeValidationRule()
            };
            // The read interval, reading days and noise reduction fields all end up using this one
            // list, with the same empty and range checks.
            ReadingsDaysRules = ReadIntervalRules = NoiseReductionRules = new List<ITextFieldValidationRule>
            {
                new TextFieldNoEmptyValidationRule(),
                new TextFieldRangeValidationRule()
            };
            // Alarm reset, high temperature and runtime each get a separate list with those same
            // two checks.
            AlarmResetIntervalRules = new List<ITextFieldValidationRule>
            {
                new TextFieldNoEmptyValidationRule(),
                new TextFieldRangeValidationRule()
            };
            HighTemperatureThresholdRules = new List<ITextFieldValidationRule>
            {
				new TextFieldNoEmptyValidationRule(),
                new TextFieldRangeValidationRule()
            };
            RunTimeRules = new List<ITextFieldValidationRule>
            {
				new TextFieldNoEmptyValidationRule(),
                new TextFieldRangeValidationRule()
            };
            // Runtime vibration, vibration averaging and all three axis vibration fields share
            // this stricter list, which runs in this order: empty, zero, negative,
            // TextFieldMax2DigitsWDecimalsValidationRule, TextFieldMax2DecimalsValidationRule,
            // then range.
            RuntimeVibrationThresholdRules = VibrationAveragingRules = AxisVibrationThresholdRules = new List<ITextFieldValidationRule>
            {
				new TextFieldNoEmptyValidationRule(),
				new TextFieldNoZeroValidationRule(),
				new TextFieldNoNegativeValidationRule(),
				new TextFieldMax2DigitsWDecimalsValidationRule(),
				new TextFieldMax2DecimalsValidationRule(),
				new TextFieldRangeValidationRule()
            };
        }

        /// <summary>
        /// Routes the text and range to the helper for textFieldType; X, Y and Z axis vibration
        /// share one helper, as do NoiseReduction and NoiseReductionMetric. For example,
        /// Validate(text, TextFieldEnum.ZAxisVibration, range) goes to ValidatingAxisVibration and
        /// runs the six rules of the shared vibration list.
        /// </summary>
        public void Validate(String text, TextFieldEnum textFieldType, Tuple<double, double> range)
        {
            switch (textFieldType)
            {
                case TextFieldEnum.ReadingsPerAverage:
                    ValidateReadingsPerAverage(text, range);
                    break;
                case TextFieldEnum.AlarmResetInterval:
                    ValidateAlarmResetInterval(text, range);
                    break;
                case TextFieldEnum.Runtime:
                    ValidateRuntime(text, range);
                    break;
                case TextFieldEnum.VibrationAveraging:
                    ValidateVibrationAveraging(text, range);
                    break;
                case TextFieldEnum.XAxisVibration:
                case TextFieldEnum.YAxisVibration:
                case TextFieldEnum.ZAxisVibration:
                    ValidatingAxisVibration(text, range);
                    break;
                case TextFieldEnum.HighTemperatureThreshold:
                    ValidatingHighTemperatureThreshold(text, range);
                    break;
                case TextFieldEnum.RuntimeVibrationThreshold:
                    ValidatingRuntimeVibrationThreshold(text, range);
                    break;
                case TextFieldEnum.ReadInterval:
                    ValidatingReadInterval(text, range);
                    break;
                case TextFieldEnum.ReadingDays:
                    ValidateReadingDays(text, range);
                    break;
                case TextFieldEnum.NoiseReduction:
                case TextFieldEnum.NoiseReductionMetric:
                    ValidateNoiseReduction(text, range);
                    break;
				// TagName text, and any enum value without a case, passes through with no rule
				// run.
				case TextFieldEnum.TagName:
					break;
			}
        }

        /// <summary>
        /// Each helper below calls Validate on every rule of its list, in order, with the same text
        /// and range, and returns nothing.
        /// </summary>
        private void ValidateReadingDays(string text, Tuple<double, double> range)
        {
            foreach (var rule in ReadingsDaysRules)
            {
                rule.Validate(text, range);
            }
        }

        /// <summary>
        /// Uses the same list object as ValidateReadingDays and ValidateNoiseReduction.
        /// </summary>
        private void ValidatingReadInterval(string text, Tuple<double, double> range)
        {
            foreach (var rule in ReadIntervalRules)
            {
                rule.Validate(text, range);
            }
        }

        private void ValidatingRuntimeVibrationThreshold(string text, Tuple<double, double> range)
        {
            foreach (var rule in RuntimeVibrationThresholdRules)
            {
                rule.Validate(text, range);
            }
        }

        private void ValidatingHighTemperatureThreshold(string text, Tuple<double, double> range)
        {
            foreach (var rule in HighTemperatureThresholdRules)
            {
                rule.Validate(text, range);
            }
        }

        /// <summary>
        /// Uses the same list object as the runtime vibration and vibration averaging helpers.
        /// </summary>
        private void ValidatingAxisVibration(string text, Tuple<double, double> range)
        {
            foreach (var rule in AxisVibrationThresholdRules)
            {
                rule.Validate(text, range);
            }
        }

        private void ValidateVibrationAveraging(string text, Tuple<double, double> range)
        {
            foreach (var rule in VibrationAveragingRules)
            {
                rule.Validate(text, range);
            }
        }

        private void ValidateRuntime(string text, Tuple<double, double> range)
        {
            foreach (var rule in RunTimeRules)
            {
                rule.Validate(text, range);
            }
        }

        private void ValidateAlarmResetInterval(string text, Tuple<double, double> range)
        {
            foreach (var rule in AlarmResetIntervalRules)
            {
                rule.Validate(text, range);
            }
        }

        /// <summary>
        /// Runs the list built first in the constructor.
        /// </summary>
        private void ValidateReadingsPerAverage(string text, Tuple<double, double> range)
        {
            foreach (var rule in ReadingsPerAverageRules)
            {
                rule.Validate(text,range);
            }
        }

        private void ValidateNoiseReduction(string text, Tuple<double, double> range)
        {
            foreach (var rule in NoiseReductionRules)
            {
                rule.Validate(text,range);
            }
        }
    }
}
