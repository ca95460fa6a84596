/*
 * Objective that a part type's RGB lighting be set to a given colour. The constructor reads the
 * part ID and part type from the objective's parameters and the colour from its single second
 * parameter. The test takes the computer's part of that type and requires its database entry to
 * have RGB lighting. It then searches the software's LED config for a light whose name before the
 * first underscore matches the part ID. Finally it compares that light's colour, scaled to 0–255,
 * with the required "r, g, b" text.
 */
using System;
using System.Collections.Generic;

namespace ElraTor
{
	[Serializable]
	public class ITSupportSetPartRGBValue : Objective
	{
		private string m_partId;
		private string m_refPart;
		private PartDesc.Type m_partType;
		private string m_RGBValue;

		static GetString awk;

		public ITSupportSetPartRGBValue(ObjectiveDesc desc, Job forJob) : base(desc)
		{
			// With any count of second parameters other than one, the constructor stops here,
			// leaving part ID, colour and part type at their defaults.
			if (desc.m_params2.Count != 1)
			{
				UnityEngine.Debug.LogErrorFormat("Incorrect number of param2 elements -  Count: {0}", desc.m_params2.Count);
				return;
			}

			m_partId = desc.GetSingleParam(forJob, ref m_invalid);
			m_RGBValue = desc.m_params2[0];

			GetString awk = delegate ()
			{
				return string.Empty;
			};

			m_partType = (PartDesc.Type)HTMLTableReader.GetEnumFromString(awk, PartDesc.s_typeNames, desc.GetSingleParam(forJob, ref m_invalid));
		}

		public override string EliminateDupeParam()
		{
			return PartDesc.s_typeNames[(int)m_partType];
		}

		public override void UnlockReplaceableParts(ComputerSave save)
		{
			UnlockReplaceableParts(save, new PartDesc.Type[]
			{
				m_partType
			});
		}

		public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
		{

		}

		public override string GetObjectivePostText(Job job)
		{
			return m_RGBValue;
		}

		public override string GetTagContents(Job job)
		{
			return (("PartTypes/" + m_partType)).Localized();
		}

		public override string GetDescription(Job job)
		{
			string format = ("Objectives/" + m_type).Localized();
			string result = string.Format(format, GetTagContents(job), GetObjectivePostText(job));

			return result;
		}

		public override bool TestSatisifiedBy(Job job, ComputerSave save)
		{
			PartInstance partInstance = save.GetPart(m_partType);
			if (partInstance == null || m_refPart == string.Empty)
			{
				return false;
			}
			m_refPart = partInstance.GetPartId();

			PartDesc partDesc = PartsDatabase.GetPartFromID(m_refPart);
			if (partDesc == null)
			{
				return false;
			}

			if (partDesc.m_componentLighting != "RGB")
			{
				return false;
			}
 
			if (save.m_software != null && save.m_software.m_LEDConfig != null)
			{
				foreach (string thisLightName in save.m_software.m_LEDConfig.GetLights())
				{
					// A light named "fan_1" is matched on "fan"; a name starting with an
					// underscore gives an empty prefix and ends the search with false.
					string lightName = thisLightName.Split('_')[0];
					if (string.IsNullOrEmpty(lightName))
					{
						UnityEngine.Debug.LogWarning("Component does not contain a valid name: " + thisLightName);
						break;
					}

#pragma warning disable RECS0165
					if (string.Equals(m_partId, lightName, StringComparison.CurrentCultureIgnoreCase))
					{
						List<LEDConfig> lights = save.m_software.m_LEDConfig.GetConfig(thisLightName);
						// A light with more than one LED entry ends the search with false rather
						// than being checked.
						if (lights.Count > 1)
						{
							UnityEngine.Debug.LogWarning("ITSupportSetPartRGBValue - this is a complex component, multiple LED parts. Skipping");
							break;
						}

						LEDConfig lightData = lights[0];
#pragma warning restore RECS0165

						// Whitespace is removed first, so "255, 0, 128" and "255,0,128" are read
						// the same.
						string rgbString = System.Text.RegularExpressions.Regex.Replace(m_RGBValue, @"\s+", "");
						string[] rgbArray = rgbString.Split(',');
						try
						{
							int r = int.Parse(rgbArray[0]);
							int g = int.Parse(rgbArray[1]);
							int b = int.Parse(rgbArray[2]);

							// Channels are stored as 0–1 floats, and Convert.ToInt32 rounds half
							// to even, so 0.5 * 255 = 127.5 becomes 128.
							bool redValueMatches = (r == Convert.ToInt32(lightData.m_colour.m_r * 255.0f));
							bool greenValueMatches = (g == Convert.ToInt32(lightData.m_colour.m_g * 255.0f));
							bool blueValueMatches = (b == Convert.ToInt32(lightData.m_colour.m_b * 255.0f));

							// A matching light with another colour does not end the search, so a
							// later light with the same prefix can still satisfy the objective.
							if (redValueMatches && greenValueMatches && blueValueMatches)
							{
								return true;
							}
						}
						catch (FormatException e)
						{
							UnityEngine.Debug.LogErrorFormat("ITSupportSetPartRGBValue: Failed to convert value: " + e.ToString());
							return false;
						}
					}
				}
			}
			return false;
		}
	}
}
