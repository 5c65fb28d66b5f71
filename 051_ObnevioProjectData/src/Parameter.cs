/*
 * Holds one filter condition as a column index, column name, relation and value, plus display text
 * and a field name. ParameterList is a plain List of these.
 */
using System.Collections.Generic;
using Obnevio.Collections;

namespace Obnevio.Project.Data
{
    /// <summary>
    /// Summary description for Parameter.
    /// </summary>
    public class Parameter
    {
        #region Member Variables

        /// <summary>
        /// These initializers are only defaults; the sole constructor overwrites all six fields,
        /// and it sets the field name to null.
        /// </summary>
        private int columnIndex = -1;
        private string columnName = string.Empty;
        private string relation = string.Empty;
        private string value = string.Empty;
        private string text = string.Empty;
        private string fieldName = string.Empty;
    
        #endregion

        #region Constructor and Properties

        /// <summary>
        /// colIndex is stored as given, with no range check against any column list.
        /// </summary>
        public Parameter(int colIndex,  string colName, string relation, string value)
        {
            ColIndex = colIndex;
            ColName = colName;
            Relation = relation;
            Value = value;
            // Text is composed once, here. For example, ("City", "=", "Rome") gives "City = Rome".
            // Later changes to ColName, Relation or Value do not update it.
            Text = colName + " " + relation + " " + value;
            // Replaces the empty-string default with null, so FieldName reads as null until a
            // caller sets it.
            FieldName = null;
        }

        public int ColIndex
        {
            get
            {
                return columnIndex;
            }
            set
            {
                columnIndex = value;
            }
        }

        public string ColName
        {
            get
            {
                return columnName;
            }
            set
            {
                columnName = value;
            }
        }


        public string Relation
        {
            get
            {
                return relation;
            }
            set
            {
                relation = value;
            }
        }

        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }
    
        public string Text
        {
            get
            {
                return text;                
            }
            set
            {
                text = value;
            }
        }

        public string FieldName
        {
            get
            {
                return fieldName;
            }
            set
            {
                fieldName = value;
            }
        }


        #endregion
    }
    public class ParameterList:List<Parameter>
    {
    }
}
