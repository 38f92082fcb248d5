using System;
using System.Text;

namespace Lantedor.QualaZo.Common.Text;

/// <summary>
/// Class used for formatting strings.
/// </summary>
public class Formatter
{
	#region Fields

	/// <summary>
	/// Each group lists characters OCR may confuse; a plate character found in a group becomes that
	/// whole group as a bracket set.
	/// </summary>
	private readonly string[] m_categoriesOcrStrings = { "0DOQ", "8B", "2Z", "5S", "1I", "6G", "えま", "きさ", "くも", "ちら", "はほ", "めのぬ" };
	private readonly StringBuilder m_stringBuilder = new StringBuilder();
	private string m_stringCommand = string.Empty;

	#endregion //Fields

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the Formatter class.
	/// </summary>
	public Formatter()
	{
	}

	/// <summary>
	/// Initializes a new instance of the Formatter class.
	/// </summary>
	/// <param name="pString"></param>
	public Formatter(string pString)
	{
		m_stringBuilder.Append(pString);
	}

	#endregion //Constructors

	#region Public Methods

	/// <summary>
	/// Append a string without checking if this want a Separator
	/// </summary>
	/// <param name="pString">Append a string</param>
	public void Append(string pString)
	{
		m_stringBuilder.Append(pString);
	}

	/// <summary>
	/// This function takes a plate as a parameter and returns an equivalent OCR formated string.This 
	/// string is usefull when searching data in the database with the '[]' str format syntax
	/// </summary>
	/// <param name="pPlate"></param>
	/// <returns></returns>
	public string GetFormatOCREquivalentString(string pPlate)
	{
		// Null and empty plates both give an empty string, never null.
		if (string.IsNullOrEmpty(pPlate))
		{
			return string.Empty;
		}

		var rChar = pPlate.ToCharArray();
		var strChar = new string[rChar.Length];

		for (var nIndexChar = 0; nIndexChar < rChar.Length; nIndexChar++)
		{
			// set strChar[nIndexChar]
			strChar[nIndexChar] = rChar[nIndexChar].ToString();

			// search all category strings to find a match
			foreach (var categoryText in m_categoriesOcrStrings)
			{
				// Groups are searched in order and the first match wins, so a character placed in
				// two groups always takes the earlier one.
				if (categoryText.IndexOf(rChar[nIndexChar]) >= 0)
				{
					// For example "B5" becomes "[8B][5S]"; characters outside every group are
					// copied unchanged.
					strChar[nIndexChar] = ('[' + (categoryText + ']'));
					break;
				}
			}
		}

		// make up the new string
		var ocrEquivalentString = string.Empty;
		foreach (var t in strChar)
		{
			ocrEquivalentString += t;
		}

		return ocrEquivalentString;
	}

	/// <summary>
	/// Gets the formatted string built.
	/// </summary>
	/// <returns></returns>
	public string GetFormattedString()
	{
		// Whitespace is trimmed before the trailing keywords are checked, so "a AND " is caught.
		m_stringCommand = Convert.ToString(m_stringBuilder);
		// Remove tailing spaces
		m_stringCommand = m_stringCommand.Trim();

		// Removing tailing 'AND'
		if (m_stringCommand.EndsWith("AND")) m_stringCommand = m_stringCommand.Remove(m_stringCommand.LastIndexOf("AND"));

		// Removing tailing 'OR'
		if (m_stringCommand.EndsWith("OR")) m_stringCommand = m_stringCommand.Remove(m_stringCommand.LastIndexOf("OR"));

		// Removing tailing '('
		if (m_stringCommand.EndsWith("(")) m_stringCommand = m_stringCommand.Remove(m_stringCommand.LastIndexOf("("));

		// Removing tailing 'WHERE'
		if (m_stringCommand.EndsWith("WHERE")) m_stringCommand = m_stringCommand.Remove(m_stringCommand.LastIndexOf("WHERE"));

		// Each keyword is removed at most once and in this fixed order, so "x OR AND" loses only
		// "AND" and keeps "OR".
		return m_stringCommand;
	}

	#endregion //Public Methods
}
