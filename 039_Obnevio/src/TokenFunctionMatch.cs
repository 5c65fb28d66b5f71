using System;
using System.Collections.Generic;
using System.Text;
using Obnevio.Properties;

namespace Obnevio
{
	/// <summary>
	/// Class that represents a parsed token matched with its function.  
	/// </summary>
	[Serializable]
	public class TokenFunctionMatch : ICloneable
	{
		private string functionName;
		private TokenFunction function;
		private List<TokenFunctionParameter> arguments = new List<TokenFunctionParameter>();

		/// <summary>
		/// Initializes a new instance of the TokenFunctionMatch class.
		/// </summary>
		public TokenFunctionMatch()
		{

		}

		/// <summary>
		/// Initializes a new instance of the TokenFunctionMatch class.
		/// </summary>
		/// <param name="functionName">Name of the token's function</param>
		public TokenFunctionMatch(string functionName) : this(TokenFunction.Custom, functionName)
		{
		}

		/// <summary>
		/// Initializes a new instance of the TokenFunctionMatch class.
		/// </summary>
		/// <param name="function">The enum of the token's function</param>
		/// <param name="functionName">Name of the token's function</param>
		public TokenFunctionMatch(TokenFunction function, string functionName)
		{
			// The constructor goes through the property setter, so a subclass override of
			// FunctionName sees the value during construction.
			this.FunctionName = functionName;
			this.function = function;
		}

		/// <summary>
		/// The enum of the token's function
		/// </summary>
		public TokenFunction Function
		{
			get { return this.function; }
			set { this.function = value; }
		}

		/// <summary>
		/// Name of the token's function
		/// </summary>
		public string FunctionName
		{
			get { return this.functionName; }
			set { this.functionName = value; }
		}

		/// <summary>
		/// The function parameters
		/// </summary>
		public List<TokenFunctionParameter> Arguments
		{
			get { return this.arguments; }
			set { this.arguments = value; }
		}

		/// <summary>
		/// The parser match's starting index
		/// </summary>
		public int StartIndex { get; set; }
		
		/// <summary>
		/// The parser match's ending index
		/// </summary>
		public int EndIndex { get; set; } 
		
		/// <summary>
		/// The function's argument starting index
		/// </summary>
		public int ArgumentStartIndex { get; set; }
		
		/// <summary>
		/// Does this function have arguments?
		/// </summary>
		public bool HasArguments
		{
			get { return arguments.Count > 0; }
		}

		/// <summary>
		/// Will parameters be used?
		/// </summary>
		public bool UsesArguments
		{
			get
			{
				// A definition is always returned, since the lookup fills in a hidden Custom
				// placeholder for unknown names.
				var definition = GetDefinition();
				if(definition != null && definition.UsesArguments)
				{
					return true;
				}
				
				// Custom functions have no attribute metadata, so any supplied arguments count as
				// used.
				return Function == TokenFunction.Custom && HasArguments;
			}
		}

		/// <summary>
		/// Get the token function
		/// </summary>
		/// <returns></returns>
		public TokenFunctionDefinition GetDefinition()
		{
			// The lookup's return value is ignored; unknown names still yield a non-null
			// placeholder definition.
			TokenFunctionator.TryGetFunctionDefinition(functionName, out TokenFunctionDefinition definition);
			return definition;
		}

		/// <summary>
		/// Get the token function name
		/// </summary>
		/// <returns></returns>
		public string GetTokenFunctionName()
		{
			// Built-in functions take their name from the enum, so parsed spelling or casing is
			// normalised to the enum member name.
			if(Function != TokenFunction.Custom)
			{
				return Function.ToString();
			}

			return this.FunctionName;
		}
		
		/// <summary>
		///  Clones this object
		/// </summary>
		public TokenFunctionMatch Clone()
		{
			// MemberwiseClone shares the argument list, so it is replaced below to keep edits on
			// the clone from changing this instance.
			TokenFunctionMatch clonedObject = (TokenFunctionMatch)this.MemberwiseClone(); //Assignment of value type fields from the cloned object.

			clonedObject.Arguments = new List<TokenFunctionParameter>();
			foreach (TokenFunctionParameter param in this.Arguments)
			{
				clonedObject.Arguments.Add(param.Clone());	
			}
			return clonedObject;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Get the arguments as a list of strings
		/// </summary>
		/// <returns></returns>
		public string[] GetArgumentsAsStringArray()
		{
			List<string> argumentList = new List<string>();
			foreach (TokenFunctionParameter argument in Arguments)
			{
				argumentList.Add(argument.ParameterString);
			}

			return argumentList.ToArray();
		}

		/// <summary>
		/// Gets the function display string
		/// </summary>
		/// <returns></returns>
		public string GetDisplayString()
		{
			StringBuilder sb = new StringBuilder();
			// Custom functions have no enum display attribute, so their raw name is shown.
			string functionString = this.Function == TokenFunction.Custom ? this.FunctionName : AttributeHelper.GetEnumDisplayName(this.Function);
			sb.Append(functionString);
			if (this.UsesArguments)
			{
				List<string> arguments = new List<string>();
				foreach (TokenFunctionParameter argument in this.Arguments)
				{
					arguments.Add(argument.ParameterString);
				}
				// A function that uses arguments always shows parentheses, even empty ones, e.g.
				// "Split()".
				sb.Append(string.Format("({0})", arguments.Count > 0 ? string.Join(", ", arguments) : string.Empty));
			}
			return sb.ToString();
		}
	}
}
