using System;
using System.Collections.Generic;
using UnityEngine;



	/// <summary>
	/// Turns lock rules into readable text and collects, per property, the required count, current
	/// count and operator of each rule it visits.
	/// </summary>
	public sealed class LockRulesParser
	{
		public static readonly LockRulesParser Instance = new LockRulesParser();
		//add more localized strings as necessary
		private string and,orr;


		/** singleton should not have package or protected or public constructors **/
		private LockRulesParser()
		{
			// The separators are localized once here and are later trimmed by their length, so a
			// description must end with exactly these strings.
			and = Localization.Instance.Get(" and ");
			orr = Localization.Instance.Get(" or ");

		}


		/// <summary>
		/// Counts reported for one rule property; (0, 0, empty) stands for "property not found".
		/// </summary>
		public class Counts
		{
			public readonly int current;
			public readonly int required;
			public readonly string comparator;

			public Counts (int requiredCount, int currentCount, string comparator)
			{
				this.required = requiredCount;
				this.current = currentCount;
				this.comparator = comparator;
			}
		}

		#region LogicLockParsing

		/// <summary>
		/// Gets the property counts from all rules. This method will go through all
		/// rule properties (passed and unpassed), returning the first count for the 
		/// property given
		/// </summary>
		/// <returns>The property counts from all rules.</returns>
		/// <param name="rules">Rules.</param>
		/// <param name="allRules">If set to <c>true</c> all rules.</param>
		/// <param name="propertyName">Property name.</param>
		internal Counts GetPropertyCountsFromAllRules(GSFRuleProperty rules, bool allRules, string propertyName)
		{

			// Builds every description only to fill the count map; the text it returns is dropped.
			Counts propertyCounts = null;
			Dictionary<string, Counts> mCounts = new Dictionary<string, Counts>();
			GetLockReasonDescription(rules, allRules, mCounts);

            // Lookup is by exact key, after any "@Server:User" suffix has been removed.
            mCounts.TryGetValue(propertyName, out propertyCounts);

			if(propertyCounts == null)
				propertyCounts = new Counts(0,0, string.Empty);
			return propertyCounts;
		}
			

		/// <summary>
		/// Checks for the property name inside the rule. Returns the first Counts instance that has a property that 
		/// matches the propertyName
		/// </summary>
		/// <returns>The property counts from all rules.</returns>
		/// <param name="rules">Rules.</param>
		/// <param name="allRules">If set to <c>true</c> all rules.</param>
		/// <param name="propertyName">Property name.</param>
		internal Counts ContainsStringPropertyCountsFromAllRules(GSFRuleProperty rules, bool allRules, string propertyName)
		{
			Dictionary<string, Counts> mCounts = new Dictionary<string, Counts>();

			GetLockReasonDescription(rules, allRules, mCounts);

			// Dictionary order is not defined, so when several keys contain the text, which one
			// wins is not fixed.
			foreach(string s in mCounts.Keys)
			{
				if(s.Contains(propertyName))
				{
					return mCounts[s];
				}
			}

			return new Counts(0,0, string.Empty);
		}

		/// <summary>
		/// Gives a list of rule properties, determines if all rules should be checked
		/// for the particular count (unallowed or allowed)
		/// </summary>
		internal Counts GetPropertyCountsFromRuleSet(List<GSFRuleProperty> ruleList, bool allRules, string propertyName, Dictionary<string, Counts> mCounts)
		{
			Counts propertyCounts = null;
			bool ruleSetSatisfied;
			// Adds into the caller's map; a key already there from an earlier call keeps its
			// first counts.
			GetRuleSetLockReasonDescription(ruleList, allRules, out ruleSetSatisfied, mCounts);

			mCounts.TryGetValue(propertyName, out propertyCounts);

			if(propertyCounts == null)
				propertyCounts = new Counts(0,0,string.Empty);

			return propertyCounts;
		}


		/// <summary>
		/// Gets the property counts from single rule.
		/// </summary>
				/// <returns>The property counts.</returns>
				/// <param name="singleRule">Single rule.</param>
		/// <param name="propertyName">Property name.</param>
		internal Counts GetPropertyCountsFromSingleRule(GSFRuleProperty singleRule, string propertyType, string propertyName)
		{
			Counts propertyCounts = new Counts(0,0, string.Empty);
			Dictionary<string, Counts> mCounts = new Dictionary<string, Counts>();

			// The property named by propertyType must exist, or the indexer throws
			// KeyNotFoundException.
			GetSingleRuleReasonDescription(singleRule.properties,new List<string>(singleRule.properties[propertyType].Split('.')), mCounts);

			mCounts.TryGetValue(propertyName, out propertyCounts);

			if(propertyCounts == null)
				propertyCounts = new Counts(0,0, string.Empty);
	
				return propertyCounts;
		}

		/// <summary>
		/// Gets the property counts from single rule.
		/// </summary>
		/// <returns>The property counts.</returns>
		/// <param name="singleRule">Single rule.</param>
		/// <param name="propertyName">Property name.</param>
		internal Counts GetPropertyCountsFromSingleRule(GSFRuleProperty singleRule, string propertyName)
		{
			Counts propertyCounts = null;
			Dictionary<string, Counts> mCounts = new Dictionary<string, Counts>();

			// Throws if the rule has no "Expression" property.
			GetSingleRuleReasonDescription(singleRule.properties,new List<string>(singleRule.properties["Expression"].Split('.')), mCounts);

			mCounts.TryGetValue(propertyName, out propertyCounts);

			if(propertyCounts == null)
				propertyCounts = new Counts(0,0, string.Empty);


			return propertyCounts;
		}


		/// <summary>
		/// Assumes that the expression for the rule is the only thing
		/// in there
		/// </summary>
		internal Counts GetDefaultPropertyCountsFromSingleRule(GSFRuleProperty singleRule)
		{
			Counts propertyCounts = new Counts(0,0, string.Empty);
			List<string> exprComponents = new List<string>(singleRule.properties["Expression"].Split('.'));
			Dictionary<string, Counts> mCounts = new Dictionary<string, Counts>();
			GetSingleRuleReasonDescription(singleRule.properties, exprComponents, mCounts);
			// Rebuilds the same key as GetSingleRuleReasonDescription, removing "@Server:User"
			// as it does.
			mCounts.TryGetValue(exprComponents[exprComponents.Count - 1].TrimEnd('}',']',' ').Replace("@Server:User", string.Empty), out propertyCounts);
			if(propertyCounts == null)
				propertyCounts = new Counts(0,0, string.Empty);
			return propertyCounts;
		}
		internal Counts GetDefaultPropertyCountsFromSingleRule(GSFRuleProperty singleRule, string propertyType)
		{
			Counts propertyCounts = null;
			List<string> exprComponents = new List<string>(singleRule.properties[propertyType].Split('.'));
			Dictionary<string, Counts> mCounts = new Dictionary<string, Counts>();
			GetSingleRuleReasonDescription(singleRule.properties, new List<string>(singleRule.properties[propertyType].Split('.')), mCounts);
			// Same key rule as above: a "@Server:User" suffix is removed before the lookup.
			mCounts.TryGetValue(exprComponents[exprComponents.Count - 1].TrimEnd('}',']',' ').Replace("@Server:User", string.Empty), out propertyCounts);
			if(propertyCounts == null)
				propertyCounts = new Counts(0,0, string.Empty);
			return propertyCounts;
		}

		/// <summary>
		/// Join the given list of rule components using dots
		/// </summary>
		/// <returns>The rule expression.</returns>
		/// <param name="ruleComponents">Rule components.</param>
		private string CreateRuleExpression(List<string> ruleComponents)
		{
			// Example: ["Rules", "Level"] gives "Rules.Level".
			string expressionString = string.Empty;

			foreach(string component in ruleComponents)
			{
				expressionString += component;
				expressionString += ".";
			}

			//remove last .
			if(expressionString.Length > 0)
				expressionString = expressionString.Substring(0, expressionString.Length -1);

			return expressionString;
		}

		/// <summary>
		/// Rules have the form <ruletype>.(subrules separated by .)
		/// we just want the last thats why we lp
		///
		/// This function goes into the rule properties of the passed in rule and parses
		/// just the properties needed for display specified in the ruleProperties array
		/// We just need one but we can make it an array if we need more
		/// </summary>
		private string GetSingleRuleReasonDescription(Dictionary<string, string> ruleProperties, List<string> components, Dictionary<string, Counts> mCounts)
		{
			int requiredCount = 0;
			int currentCount = 0;
			string description = string.Empty;
			string propertyOperator = string.Empty;
            
			// With null properties nothing is added to mCounts, so callers fall back to zero
			// counts.
			if (ruleProperties == null) return description;

            //pop off } or ] and white space
            //separated by ]
            string key = components[components.Count - 1].TrimEnd('}', ']', ' ');
			if (key.Contains ("@Server:User")) {
				key = key.Replace ("@Server:User", string.Empty);
			}

			string description2 = key;
			// A missing or non-numeric count, or a format string the count can't fill, lands in
			// the catch; whatever counts were read so far are still recorded below.
			try {
					description2 = GetLocalizedDescription (key);
					requiredCount = GetPropertyCount (ruleProperties, "Count");
					currentCount = GetPropertyCount (ruleProperties, "CurrentCount");
					// Descriptions with no {0} come out unchanged, and any text that isn't in the
					// switch is used as its own description.
					description = string.Format (description2, requiredCount);
					propertyOperator = GetPropertyOperator (ruleProperties);
			}
			catch(Exception)
			{
				Debug.LogWarning(description2 + " is not listed, add it here.");
			}


			// The first rule that ends in a property keeps its counts in the map.
			if (!mCounts.ContainsKey(key))
				mCounts.Add(key, new Counts(requiredCount, currentCount, propertyOperator));
			return description;
		}

		private string GetPropertyOperator(Dictionary<string, string> ruleProperties)
		{
			string propertyOperator =  string.Empty;
			if(!ruleProperties.TryGetValue("Operator",out propertyOperator))
				Debug.LogWarning(string.Format("Operator not found. Returning empty string."));


			return propertyOperator;
		}

		/// <returns>The property value.</returns>
		private int GetPropertyCount(Dictionary<string, string> ruleProperties, string propertyName)
		{
			string count = "0";
			
			// Int32.Parse throws on text that is not an integer, which the caller catches.
			if(ruleProperties.TryGetValue(propertyName, out count))
				return Int32.Parse(count);
			
			Debug.LogWarning(string.Format("Property {0} not found. Returning 0 count.", propertyName));
			return 0;
		}

		/// <summary>
		/// Gets the localized description.
		/// </summary>
		/// <returns>The localized description that gets passed to the UI</returns>
		/// <param name="property">Property which is obtained from</param>
		private string GetLocalizedDescription(string property)
		{

			// The "@Server:User" cases are never reached from GetSingleRuleReasonDescription,
			// because the suffix is removed before the call.
			switch(property)
			{
		

					case "Counter": //place holder for now
						break;
					case "Counter@Server:User":
						break;
					case "Points": //place holder for now
						break;
			
					case "Points@Server:User": 
								break;
					case "Purchase":
								return Localization.Instance.Get("Purchase {0}");
					case "Purchase@Server:User":
								return Localization.Instance.Get("Purchase {0}");
					case "Tier":
								return Localization.Instance.Get("Tier {0}");
					case "Tier@Server:User":
								return Localization.Instance.Get("Tier {0}");
					case "Level":
								return Localization.Instance.Get("LOC_RequiredLevel");
					case "Level@Server:User":
								return Localization.Instance.Get("LOC_RequiredLevel");
					case "Energy":
								return Localization.Instance.Get("Energy {0}");
					case "Energy@Server:User":
								return Localization.Instance.Get("Energy {0}");
					case "Relationship":
								return Localization.Instance.Get("Relationship {0}");
					case "Relationship@Server:User":
								return Localization.Instance.Get("Relationship {0}");
					case "XP":
								return Localization.Instance.Get("XP {0}");
					case "XP@Server:User":
								return Localization.Instance.Get("XP {0}");
					case "Money":
								return Localization.Instance.Get("Money {0}");
					case "Money@Server:User":
								return Localization.Instance.Get("Money {0}");
					default:
						break;

			}

			return property;
		}


		/// <summary>
		/// Gets the lock reason description.
		/// </summary>
		/// <returns>The lock reason description.</returns>
		/// <param name="rules">Rules with its main node being ChildRules</param>
		public string GetLockReasonDescription(GSFRuleProperty rules)
		{
			Dictionary<string, Counts> mCounts = new Dictionary<string, Counts>();
			// Reports only the rule sets that are not satisfied.
			return GetLockReasonDescription (rules, false, mCounts);

		}

		/// <summary>
		/// Gets the lock reason description.
		/// </summary>
		/// <returns>The lock reason description when assessing the rules in its entirety (default is false to maintain previous functionality)</returns>
		/// <param name="rules">Rules with its main node being ChildRules</param>
		/// <param name="allRules">If set to <c>true</c> gets all rule lock reasons.</param>
		public string GetLockReasonDescription(GSFRuleProperty rules, bool allRules, Dictionary<string, Counts> mCounts)
		{
			// The result joins each reported rule set with "or" and each rule inside a set with
			// "and".
			string strLockReason = string.Empty;


			//passed in type is Children need to check the satisfied tag

			//the rule should be passed in as the ChildRules tag
			if(rules == null)
				return strLockReason;


			//it is assumed at this point that only 1 rule needs to be checked (ruleSets > ruleSet) at highest level
			//break the loop after the first one is hit
			//ParseRule (ChildRules)
			//                                 ____
			//				  ( ChildRules   ->   ChildRule    ->   RuleSets   ->[ RuleSet, ..., ... ]      ) && ( ChildRules  ...   )]                  
			//RULEEEEEEEES  -_                 ------
			//		          -[ ( ChildRules   ->[ChildRule   ->   RuleSets   ->[  RuleSet, ..., ... ]     , ChildRule  ,...,...]                   ) ]  
			//				

			foreach(string childrenKey in rules.childrenGroup.Keys)
			{

				List<GSFRuleProperty> childRules = rules.childrenGroup[childrenKey];

				foreach(GSFRuleProperty childRule in childRules)
				{
					foreach(string property in childRule.childrenGroup.Keys)
					{
						if(property == "RuleSets")
						{
							List<GSFRuleProperty> ruleSets = childRule.childrenGroup[property];
							foreach(GSFRuleProperty ruleSet in ruleSets)
							{
								foreach(string rule in ruleSet.childrenGroup.Keys)
								{
										// Any child key that contains "Rules" counts as a rule
										// list.
										if(rule.Contains("Rules"))
										{
											List<GSFRuleProperty> ruleList = ruleSet.childrenGroup[rule];
											//The rule is satisfied only if the ruleswe're all satisfied irrespective of
											//1 or all
											bool ruleSetSatisfied;
										

									string description = GetRuleSetLockReasonDescription(ruleList, allRules, out ruleSetSatisfied, mCounts);
									
										    
								                // When a set has no rules to report, its description
								                // is empty, so the Substring length goes below zero
								                // and throws ArgumentOutOfRangeException.
								                if ((!ruleSetSatisfied) || allRules)
								                {
									                //trim extra and
									                strLockReason += description.Substring(0, description.Length - and.Length);
                                                    strLockReason += orr;
                                  
								                }

										}
								}

							}
						
							break;
						}
					}
			}	

			}



			// Removes the trailing "or" separator.
			if(strLockReason.Length > 0)
				strLockReason = strLockReason.Substring(0, strLockReason.Length - orr.Length);

				return strLockReason;
		}

		/// <summary>
		/// Determines if rules passed into the list. This functionality maintains hitting 1 rule whose satisfied is false
		/// The rules are still parsed so that a reason for having been satisified is still seen.
		/// </summary>
		/// <returns>The rule set lock reason description.</returns>
		/// <param name="ruleList">Rule list.</param>
		/// <param name="allRules">If set to <c>true</c> all rules.</param>
		private string GetRuleSetLockReasonDescription(List<GSFRuleProperty> ruleList, bool allRules, out bool ruleSetSatisfied, Dictionary<string, Counts> mCounts)
		{
			ruleSetSatisfied = true;
			string description = string.Empty;
			
			// False only for a null list, so a null list gives an empty description and counts as
			// satisfied.
			if(ruleList is List<GSFRuleProperty>)
			{
                foreach (GSFRuleProperty rule in ruleList)
				{
					
					bool satisfied = false;
					string localSatisfied = "false";
					
					// A rule with no "Satisfied" property is treated as not satisfied.
					if(rule.properties.TryGetValue("Satisfied", out localSatisfied))
						satisfied = System.Convert.ToBoolean(localSatisfied);
					
					if(!satisfied || allRules)
					{
						// Each rule must have an "Expression" property.
						description += GetSingleRuleReasonDescription(rule.properties, new List<string>(rule.properties["Expression"].Split('.')), mCounts);                  
									//trim extra and, don't trim during parsing because there may be more than 
									//1 rule inside
						description += and;

					}
					//set overall satisfied to true only if all the others are true

					ruleSetSatisfied = ruleSetSatisfied & satisfied;
				}
				
			}
			
			return description;
		}

		#endregion
	}
