/*
 * Sequence value block that reads one named entry from the SkillCustomParametersComponents on the
 * skill's game object and returns it converted to the type chosen in ParameterType. The editor's
 * type choices come from SkillCustomParametersComponent.ManagedTypes, and DataType reports that
 * same Type. Init(context) finds the parameter, requires exactly one match, and does a trial
 * conversion so format errors surface early. Get then converts lazily and caches the result.
 */
namespace Game.SequenceBlocks {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtarex.Sequences;
    using Ixtarex.Util;
    using Ixtarex.Templates;

    [SequenceBlock("Custom Parameter", DisplayPath = "Skills")]
    class SkillCustomParameterBlock : ValueBlock {
        /// <summary>
        /// Null when ParameterType names no entry of ManagedTypes; ParameterType then reads back as
        /// an empty string.
        /// </summary>
        Type parameterType;
        SkillCustomParametersComponent.CustomParameter parameter;
        object convertedParameterValue;

        [BlockProperty]
        public string ParameterName { get; set; }

        Dictionary<string, object> ParameterType_Values {
            get {
                var values = new Dictionary<string, object>();
                // The blank entry matches the empty string the getter returns when no type is
                // chosen.
                values.Add("", "");
                foreach (Type valueType in Game.SkillCustomParametersComponent.ManagedTypes) {
                    values.Add(valueType.FullName, valueType.FullName);
                }
                return values;
            }
        }

        [Choice("ParameterType_Values")]
        [BlockProperty]
        public string ParameterType {
            get {
                return parameterType?.FullName ?? "";
            }
            set {
                // Exact FullName match; any other string, including the blank choice, leaves
                // parameterType null.
                var type = Game.SkillCustomParametersComponent.ManagedTypes.FirstOrDefault(x => x.FullName == value);
                if (parameterType != type) {
                    parameterType = type;
                }
            }
        }

        public override Type DataType {
            get {
                return parameterType;
            }
        }

        public override string Text {
            get {
                return ParameterName;
            }
        }

        public SkillCustomParameterBlock() {
            AddResult("get");
        }

        public override void Init(IScriptContext context) {
            base.Init(context);

            // Entries from every SkillCustomParametersComponent on the object are pooled, so the
            // same key in two components counts as two matches and fails below.
            var parameters = context.GetScriptOwner().GetGameObject()
                .GetComponents<SkillCustomParametersComponent>()
                .SelectMany(x => x.Parameters)
                .Where(x => x.Key == ParameterName);

            var parameterArray = parameters.ToArray();
            if (parameterArray.Length == 0) {
                throw new SequenceException($"The skill does not contain a {nameof(SkillCustomParametersComponent)} with a parameter named {ParameterName}.");
            }

            if (parameterArray.Length > 1) {
                throw new SequenceException($"The skill contains more than one parameter named {ParameterName}.");
            }

            parameter = parameterArray[0];

            // Only FormatException is rewrapped with the parameter name and target type; other
            // exceptions pass through unchanged.
            try {
                ConvertParameterValue();
            } catch (FormatException e) {
                throw new SequenceException($"The value of custom parameter {ParameterName} cannot be converted to {ParameterType}.", e);
            } finally {
                // Runs whether or not conversion succeeded, so the trial value is discarded and
                // the first Get converts again.
                convertedParameterValue = null;
            }
        }

        public override object Get(IScriptContext context) {
            // A conversion that yields null is not cached and is repeated on every call.
            if (convertedParameterValue == null) {
                ConvertParameterValue();
            }

            return convertedParameterValue;
        }

        void ConvertParameterValue() {
            // Value types get a fresh default instance as the conversion target; reference types
            // pass null.
            object convertTarget = parameterType.IsValueType ? SuperActivator.CreateInstance(parameterType) : null;
            convertedParameterValue = parameter.GetParameterValue(parameterType, convertTarget);
        }

    }
}
