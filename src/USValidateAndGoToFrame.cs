/*
 * Checks a frame's input fields against rules read from serialized data before letting a click
 * proceed to the base class. Each "Validate Field" node names a field, and each of its children
 * adds one rule. The child's tag picks the relation, and its value is either a literal or, for the
 * Field relations, the name of another field. Field values come from the parent frame's
 * USFrameInput as strings, and numeric rules parse them to double. On click every rule is checked
 * and each failure shows its warning. Only a clean pass adds the OnSuccess script and calls the
 * base handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class USValidateAndGoToFrame : USGoToFrame
{
	/// <summary>
	/// Invalid marks an unrecognized tag, and such children add no rule.
	/// </summary>
	enum Relation {
		Invalid = 0,
		Equals = 1,
		GreaterThan = 2,
		LessThan = 3,
		EqualsField = 4,
		GreaterThanField = 5,
		LessThanField = 6,
		LengthLessThan = 7,
		LengthGreaterThan = 8

	}
	private struct ValidationStruct 
	{
		public ValidationStruct(string fieldName, Relation rel, string val, string failMsg)
		{
			field = fieldName;
			relation = rel;
			value = val;
			failureMessage = failMsg;
		}

		public string field;
		public Relation relation;
		public string value;
		public string failureMessage;
	};
  
	/// <summary>
	/// Script text added to the parent frame after all validations pass; null means none.
	/// </summary>
	private string                onSuccess;
	private List<ValidationStruct> mValidations = new List<ValidationStruct>();

  /// <summary>
  /// Compares the two fields' strings exactly and case-sensitively; a missing second value compares
  /// unequal.
  /// </summary>
  private bool IsEqualFields(string field1, string field2)
  {
    USFrameInput input = parentFrame.GetScript<USFrameInput>();

    if (input == null)
    {
      Debugger.LogError("Missing USFrameInput script in parent frame.");
      return false;
    }

    string field1Value = input.GetValue(field1);

    if (field1Value == null)
    {
      // Error missing value for field1
      return false;
    }

    string field2Value = input.GetValue(field2);

    return field1Value.Equals (field2Value);
  }

  /// <summary>
  /// Both fields must parse as numbers, and a parse failure counts as a failed rule rather than an
  /// exception.
  /// </summary>
  private bool IsGreaterThanField (string field1, string field2)
  {
    double field1Value;
    if (!ConvertFieldValueToDouble(field1, out field1Value))
    {
      return false;
    }

    double field2Value;
    if (!ConvertFieldValueToDouble(field2, out field2Value))
    {
      return false;
    }

    return field1Value > field2Value;
  }

  private bool IsLessThanField (string field1, string field2)
  {
    double field1Value;
    if (!ConvertFieldValueToDouble(field1, out field1Value))
    {
      return false;
    }
    
    double field2Value;
    if (!ConvertFieldValueToDouble(field2, out field2Value))
    {
      return false;
    }
    
    return field1Value < field2Value;
  }
  
  /// <summary>
  /// Same exact string match as IsEqualFields, but against the rule's literal value.
  /// </summary>
  private bool IsEqual (string field, string expectedValue)
  {
    USFrameInput input = parentFrame.GetScript<USFrameInput>();
    
    if (input == null)
    {
      Debugger.LogError("Missing USFrameInput script in parent frame.");
      return false;
    }
    
    string fieldValue = input.GetValue(field);
    
    if (fieldValue == null)
    {
      // Error missing value for field
      return false;
    }
    
    return fieldValue.Equals (expectedValue);
  }
  
  /// <summary>
  /// The rule's value is a literal number. For example, a field holding "17" with value "13" fails
  /// LessThan, since 17 &lt; 13 is false.
  /// </summary>
  private bool IsLessThan (string field, string value)
  {    
    double fieldValue;
    if (!ConvertFieldValueToDouble(field, out fieldValue))
    {
      return false;
    }
    
    double otherValue;
    if (!ConvertStringToDouble(value, out otherValue))
    {
      return false;
    }
    
    return fieldValue < otherValue;
  }

  private bool IsGreaterThan (string field, string value)
  {
    double fieldValue;
    if (!ConvertFieldValueToDouble(field, out fieldValue))
    {
      return false;
    }
    
    double otherValue;
    if (!ConvertStringToDouble(value, out otherValue))
    {
      return false;
    }
    
    return fieldValue > otherValue;
  }

  /// <summary>
  /// Compares the string length with the rule value parsed as a double. For example, "abc" with
  /// value "4" passes because 3 &lt; 4.
  /// </summary>
  private bool IsLengthLessThan (string field, string value)
  {
    USFrameInput input = parentFrame.GetScript<USFrameInput>();
    
    if (input == null)
    {
      Debugger.LogError("Missing USFrameInput script in parent frame.");
      return false;
    }
    
    string fieldValue = input.GetValue(field);

    double otherValue;
    if (!ConvertStringToDouble(value, out otherValue))
    {
      return false;
    }
    
    return (fieldValue.Length < otherValue);
  }
  
  /// <summary>
  /// Mirror of IsLengthLessThan, so a length equal to the value fails both rules.
  /// </summary>
  private bool IsLengthGreaterThan (string field, string value)
  {
    USFrameInput input = parentFrame.GetScript<USFrameInput>();
    
    if (input == null)
    {
      Debugger.LogError("Missing USFrameInput script in parent frame.");
      return false;
    }
    
    string fieldValue = input.GetValue(field);

    double otherValue;
    if (!ConvertStringToDouble(value, out otherValue))
    {
      return false;
    }
    
    return (fieldValue.Length > otherValue);
  }

  /// <summary>
  /// Logs and returns false with dblVal 0 when the frame has no USFrameInput or the text is not
  /// numeric.
  /// </summary>
  private bool ConvertFieldValueToDouble(string fieldName, out double dblVal)
  {
    dblVal = 0.0;
    
    USFrameInput input = parentFrame.GetScript<USFrameInput>();
    
    if (input == null)
    {
      Debugger.LogError("Missing USFrameInput script in parent frame.");
      return false;
    }
    
    string strValue = input.GetValue(fieldName);
    
    // A failed parse logs twice: once for the text and once naming the field.
    if (!ConvertStringToDouble(strValue, out dblVal))
    {
      // Error converting field
      Debugger.LogError("The field, " + fieldName + ", cannot be converted to a numeric value.");
      return false;
    }

    return true;
  }

  private bool ConvertStringToDouble( string strValue, out double dblValue )
  {
    dblValue = 0.0;
    
    
    try
    {
      dblValue = Convert.ToDouble(strValue);
    }
    catch(FormatException)
    {
      // Message: Input string was not in a correct format.
      Debugger.LogError(strValue + " is not a numeric value.");
      return false;
    }
    catch(OverflowException)
    {
      Debugger.LogError(strValue + " is outside the range of a Double.");
      return false;
    }

    return true;
  }

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		// A missing dialog manager is logged and only suppresses the messages; validation still
		// decides the navigation.
		bool dialogManagerSetup = true;
		if (MessageDialogManager.Instance == null) {
			Debugger.LogError("MessageDialogManager is missing.");
			dialogManagerSetup = false;
		}

		bool allValid = true;
		// Every rule is checked even after a failure, so the user sees one warning per failing
		// rule.
		foreach (ValidationStruct vs in mValidations)
		{
			bool displayFailMsg = false;
			if (vs.relation == Relation.EqualsField)
			{
		    if (!IsEqualFields (vs.field, vs.value))
				{
					displayFailMsg = true;
					allValid = false;
				}
			}
			else if (vs.relation == Relation.GreaterThanField)
			{
		    if (!IsGreaterThanField(vs.field, vs.value))
				{
					displayFailMsg = true;
					allValid = false;
				}
			}
			else if (vs.relation == Relation.LessThanField)
			{
		    if (!IsLessThanField (vs.field, vs.value))
				{
					displayFailMsg = true;
					allValid = false;
				}
			}
			else if (vs.relation == Relation.Equals)
			{
		    if (!IsEqual (vs.field, vs.value))
				{
					displayFailMsg = true;
					allValid = false;
				}
			}
			else if (vs.relation == Relation.GreaterThan)
			{
		    if (!IsGreaterThan (vs.field, vs.value))
				{
					displayFailMsg = true;
					allValid = false;
				}
			}
			else if (vs.relation == Relation.LessThan)
			{
			    if (!IsLessThan (vs.field, vs.value))
				{
					displayFailMsg = true;
					allValid = false;
				}
			}
			else if (vs.relation == Relation.LengthGreaterThan)
			{
				if (!IsLengthGreaterThan(vs.field, vs.value))
				{
					displayFailMsg = true;
					allValid = false;
				}
			}
			else if (vs.relation == Relation.LengthLessThan)
			{
				if (!IsLengthLessThan(vs.field, vs.value))
				{
					displayFailMsg = true;
					allValid = false;
				}
			}
			
			// The message is the rule's own failure text under a fixed "Validation Error" title.
			if (displayFailMsg && dialogManagerSetup) {
				MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Validation Error", vs.failureMessage);
			}
		}

    // With no rules, allValid stays true and the click always goes through.
    if (allValid)
    {
      if (onSuccess != null)
      {
        // The success script is added before the base click handling runs.
        parentFrame.AddScript (new TreeNode("Script", onSuccess));
      }

		  base.OnMouseClick (key, pos);  
    }
	}
	
	private void AddValidation(string field, Relation relation, string value, string failMsg)
	{
		mValidations.Add (new ValidationStruct (field, relation, value, failMsg));
	}

	public override void OnSerializeFrom (TreeNode node)
	{
		base.OnSerializeFrom (node);
		
		if (node.TagIs("Validate Field"))
		{
			if (node.children != null)
			{
				foreach (TreeNode child in node.children)
				{
					// Default message, replaced by the first Fail Message grandchild if there is
					// one.
					string failMsg = "Validation returned failure.";

					if ((child.children != null) && (child.children.Count > 0))
					{
						foreach (TreeNode grndChild in child.children)
						{
							if (grndChild.TagIs("Fail Message"))
							{
								failMsg = grndChild.AsString();
								break;
							}
						}
					}

					Relation r = Relation.Invalid;

					if (child.TagIs("Equals Field"))
					{
						r = Relation.EqualsField;
					}
					else if (child.TagIs("Greater Than Field"))
					{
						r = Relation.GreaterThanField;
					}
					else if (child.TagIs("Less Than Field"))
					{
						r = Relation.LessThanField;
					}
					else if (child.TagIs("Equals"))
					{
						r = Relation.Equals;
					}
					else if (child.TagIs("Greater Than"))
					{
						r = Relation.GreaterThan;
					}
					else if (child.TagIs("Less Than"))
					{
						r = Relation.LessThan;
					}
					else if (child.TagIs("Length Less Than"))
					{
						r = Relation.LengthLessThan;
					}
					else if (child.TagIs("Length Greater Than"))
					{
						r = Relation.LengthGreaterThan;
					}

					if (r != Relation.Invalid)
					{
						// The parent node's value is the field under test, so several rules can
						// share one Validate Field node.
						AddValidation (node.AsString(), r, child.AsString(), failMsg);
					}
				}
			}
		}
		else if (node.TagIs ("OnSuccess"))
		{
			onSuccess = node.AsString();
		}
	}
}
