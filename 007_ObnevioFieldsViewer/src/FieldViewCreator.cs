/*
 * Builds the view control for one field model. A list field always gets a list view, and any other
 * field gets the view matching its FieldType. A multi-valued model wraps that view type in
 * FieldViewMultiValues<T>. After construction, the model's multi-value and list flags, description
 * and group id are copied onto the view before it is returned.
 */
using Obnevio.FieldsViewer.Views;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.FieldsViewer
{
    internal static class FieldViewCreator
    {
        public static IFieldView CreateFieldView(IFieldModel fieldModel, IFieldCollectionPresenter presenter)
        {
            // Stays null if no branch below matches, so FieldType must be one of the eight handled
            // values for the property assignments at the end to reach a view.
            IFieldView ret = null;
            bool multivalues = fieldModel.IsMultiValued;
            // The list check comes before FieldType, so a list field uses FieldViewList whatever
            // its FieldType.
            if (fieldModel.IsList)
            {
                if (multivalues == false)
                    ret = new FieldViewList(fieldModel, presenter);
                else
                    ret = new FieldViewMultiValues<FieldViewList>(fieldModel, presenter);
            }
            else
            {
                switch (fieldModel.FieldType)
                {
                    // Each case follows one pattern: the single-value view class, or that same
                    // class as the type argument of FieldViewMultiValues when the model is
                    // multi-valued.
                    case FieldType.Data:
                        if (multivalues == false)
                            ret = new FieldViewData(fieldModel, presenter);
                        else
                            ret = new FieldViewMultiValues<FieldViewData>(fieldModel, presenter);
                        break;
                    case FieldType.Date:
                        if (multivalues == false)
                            ret = new FieldViewDate(fieldModel, presenter);
                        else
                            ret = new FieldViewMultiValues<FieldViewDate>(fieldModel, presenter);
                        break;
                    case FieldType.DateTime:
                        if (multivalues == false)
                            ret = new FieldViewDateTime(fieldModel, presenter);
                        else
                            ret = new FieldViewMultiValues<FieldViewDateTime>(fieldModel, presenter);
                        break;
                    // FieldType.Int is shown by FieldViewShort, while FieldType.Long has its own
                    // FieldViewLong.
                    case FieldType.Int:
                        if (multivalues == false)
                            ret = new FieldViewShort(fieldModel, presenter);
                        else
                            ret = new FieldViewMultiValues<FieldViewShort>(fieldModel, presenter);
                        break;
                    case FieldType.Long:
                        if (multivalues == false)
                            ret = new FieldViewLong(fieldModel, presenter);
                        else
                            ret = new FieldViewMultiValues<FieldViewLong>(fieldModel, presenter);
                        break;
                    case FieldType.Number:
                        if (multivalues == false)
                            ret = new FieldViewNumber(fieldModel, presenter);
                        else
                            ret = new FieldViewMultiValues<FieldViewNumber>(fieldModel, presenter);
                        break;
                    case FieldType.String:
                        if (multivalues == false)
                            ret = new FieldViewString(fieldModel, presenter);
                        else
                            ret = new FieldViewMultiValues<FieldViewString>(fieldModel, presenter);
                        break;
                    case FieldType.Time:
                        if (multivalues == false)
                            ret = new FieldViewTime(fieldModel, presenter);
                        else
                            ret = new FieldViewMultiValues<FieldViewTime>(fieldModel, presenter);
                        break;
                }
            }
            // These are assigned after the constructor runs, so they replace any values the view
            // set itself; RowId is filled from the model's GroupId.
            ret.IsMultivalued = fieldModel.IsMultiValued;
            ret.IsList = fieldModel.IsList;
            ret.Description = fieldModel.Description;
            ret.RowId = fieldModel.GroupId;
            return ret;
        }
    }
}
