/*
 * Holds the state and conversion helpers behind a chart control that reports clicks to one native
 * event sink. Advise and UnAdvise set the sink pointer, and the click handlers forward events to
 * ProcessClick only while a sink is set. The Get* methods translate the native option values into
 * ComponentArt charting kinds, falling back to a fixed choice for values they do not list.
 * ConvertColorRef and ConvertColor move colors between a packed integer, with red in the low byte,
 * and System.Drawing colors. The print handler renders the chart image onto a page, and the DEBUG
 * helpers turn native structs into readable text.
 */
using ComponentArt.Charting;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;


namespace DalviNia
{
    // CDalviNiaControl
    partial class CDalviNiaControl : IDalviNia_ref
    {
        // Class Variables    
        WinChart   m_pControl;    
        /// <summary>
        /// Pointer to the single native sink; null means nobody is subscribed, and both click
        /// handlers then return without doing anything.
        /// </summary>
        unsafe IDalviNiaEvents *  m_pEvents;
        CompositeSeries            m_pTempCompositeSeries;

        public unsafe void OnClick(object o, EventArgs args)
        {
            if (m_pEvents != null)
            {
                // This cast throws InvalidCastException if the event arguments are not
                // MouseEventArgs.
                MouseEventArgs e = (MouseEventArgs)args;
                // The third argument is false here and true in OnDoubleClick, which is how
                // ProcessClick tells a single click from a double click.
                ProcessClick(o, e, false);
            }
        }
        public unsafe void OnDoubleClick(object o, MouseEventArgs args)
        {
            if (m_pEvents != null)
            {
                ProcessClick(o, args, true);
            }
        }

        public unsafe  void  Advise(IDalviNiaEvents * pSink)    
        {
            // Only one sink is kept: a new non-null sink replaces the old one without notice, and
            // passing null or the sink already stored leaves the field as it was.
            if (pSink != null && pSink != m_pEvents)
            {
                m_pEvents = pSink;
            }
        }

        public unsafe  void  UnAdvise(IDalviNiaEvents * pSink)
        {
            // Clears the sink only when the caller passes the pointer that is stored, so a stale
            // or different pointer cannot unsubscribe the current sink.
            if (pSink == m_pEvents)
            {
                m_pEvents = null;
            }
        }

        // ************************* DEBUG
        string DEBUG_bool_ToString(bool value)
        {
            // Gives lowercase text, unlike bool.ToString, which gives "True" or "False".
            return value ? "true" : "false";
        }

        string DEBUG_Number_ToString(double value)
        {
            // Formats with the current culture, so the decimal separator can vary between
            // machines.
            return value.ToString();
        }

        string DEBUG_Number_ToString(uint value)
        {
            return value.ToString();
        }

        string DEBUG_Number_ToString(int value)
        {
            return value.ToString();
        }

        unsafe string DEBUG_ChartSeriesID_ToString(ChartSeriesID* SeriesID)
        {
            // Reads the series ID as two ChartElementID values laid out one after the other. The
            // pointer arithmetic "+ 1" moves forward by the size of one ChartElementID to reach
            // the second.
            return string.Format("Composite:{0}, Series:{1}", 
                DEBUG_ChartElementID_ToString((ChartElementID*)SeriesID), // Composite kind
                DEBUG_ChartElementID_ToString((ChartElementID*)SeriesID + 1));   // Series kind
        }

        unsafe string DEBUG_DPPropVal_ToString(DPPropVal* value)
        {
            // The dpProp code decides which member of Val is read. Reading the wrong member would
            // print the bytes of another type.
            enDPProperty.DPProperty enProperty = (enDPProperty.DPProperty)value->dpProp;
            switch (enProperty)
            {
                case enDPProperty.DPProperty.DPPROP_NONE:
                  // DPPROP_NONE gives an empty string, with no wrapper text.
                  return "";
                case enDPProperty.DPProperty.DPPROP_FILLCOLOR:
                case enDPProperty.DPProperty.DPPROP_BORDERCOLOR:
                    {
                        string sEnum = ((int)enProperty).ToString();
                        string sColorRef = ((uint)value->Val.clr).ToString();
                        // The doubled braces are escapes for string.Format and come out as literal
                        // braces. For a fill color whose clr is 255, the result is
                        // "DPPropVal{enDPProperty::DPProperty(n), clr(255)}", where n is the
                        // numeric property code.
                        return string.Format("DPPropVal{{enDPProperty::DPProperty({0}), clr({1})}}", sEnum, sColorRef);
                    }

                case enDPProperty.DPProperty.DPPROP_BORDERTHICKNESS:
                case enDPProperty.DPProperty.DPPROP_OPACITY:
                    {
                        string sEnum = ((int)enProperty).ToString();
                        string sVal = ((double)value->Val.dbl).ToString();
                        return string.Format("DPPropVal{{enDPProperty::DPProperty({0}), dbl({1})}}", sEnum, sVal);
                    }
                case enDPProperty.DPProperty.DPPROP_CHARTSTYLE:
                // Any property code not listed above, including DPPROP_CHARTSTYLE, is printed
                // through the chrtStyle member.
                default:
                    {
                        string sEnum = ((int)enProperty).ToString();
                        string sChrtStyle = ((int)value->Val.chrtStyle).ToString();
                        return string.Format("DPPropVal{{enDPProperty::DPProperty({0}), chrtStyle({1})}}", sEnum, sChrtStyle);
                    }
            }
        }

        string NumberToString(int value)
        {
            return value.ToString();
        }

        // ************************* DEBUG



        // Attribute conversion
        CompositionKind GetCompositionKind(enChartCompositeKind.ChartCompositeKind Kind)
        {
            switch (Kind)
            {
            case enChartCompositeKind.ChartCompositeKind.CHARTCOMPOSITEKIND_LINE:
                return CompositionKind.Line;
            case enChartCompositeKind.ChartCompositeKind.CHARTCOMPOSITEKIND_SPLINE:
                return CompositionKind.Spline;
            case enChartCompositeKind.ChartCompositeKind.CHARTCOMPOSITEKIND_COLUMN:
                return CompositionKind.VerticalBar;
            case enChartCompositeKind.ChartCompositeKind.CHARTCOMPOSITEKIND_BAR:
                return CompositionKind.HorizontalBar;
            case enChartCompositeKind.ChartCompositeKind.CHARTCOMPOSITEKIND_PIE:
                return CompositionKind.Pie;
            case enChartCompositeKind.ChartCompositeKind.CHARTCOMPOSITEKIND_STEP:
                return CompositionKind.StepLine;
            default:
                // Any kind not listed above, including values outside the enum, becomes an area
                // chart.
                return CompositionKind.Area;
            }
        }

        // Attribute conversion        
        PieLabelPositionKind GetPieLabelPositionKind(enPieLabelPosKind.PieLabelPosKind Kind)
        {
            switch(Kind)
            {
            case enPieLabelPosKind.PieLabelPosKind.PIELABELPOSKIND_AROUND:
                return PieLabelPositionKind.Around;
            case enPieLabelPosKind.PieLabelPosKind.PIELABELPOSKIND_INSIDE : 
                return PieLabelPositionKind.Inside;
            case enPieLabelPosKind.PieLabelPosKind.PIELABELPOSKIND_NONE:
                return PieLabelPositionKind.None;
            case enPieLabelPosKind.PieLabelPosKind.PIELABELPOSKIND_CENTER:
                return PieLabelPositionKind.Center;
            case enPieLabelPosKind.PieLabelPosKind.PIELABELPOSKIND_OUTSIDE:
                return PieLabelPositionKind.Outside;
            case enPieLabelPosKind.PieLabelPosKind.PIELABELPOSKIND_OUTSIDE_IN_ROW:
            default:
                // Unlisted values fall back to OutsideInRow, the same result as
                // PIELABELPOSKIND_OUTSIDE_IN_ROW.
                return PieLabelPositionKind.OutsideInRow;
            }
        }

        ProjectionKind GetProjectionKind(enProjectionKind.ProjectionKind kind)
        {
            switch(kind)
            {
            case enProjectionKind.ProjectionKind.PROJECTIONKIND_ANGLED:
                return ProjectionKind.Angled;
            case enProjectionKind.ProjectionKind.PROJECTIONKIND_DIMETRIC: 
                return ProjectionKind.Dimetric;
            case enProjectionKind.ProjectionKind.PROJECTIONKIND_ISOMETRIC:
                return ProjectionKind.Isometric;
            case enProjectionKind.ProjectionKind.PROJECTIONKIND_PLANAR:
            default:
                // Unlisted projection values fall back to Planar.
                return ProjectionKind.Planar;
            }
        }

  
        void Event_PrintPage(object sender, PrintPageEventArgs ev)
        {
            if (null != m_pControl)
            {
                // Uses the full page bounds rather than the margin bounds, and DrawImage scales
                // the chart image to fill that rectangle.
                Rectangle bounds = ev.PageSettings.Bounds;
                // Draw renders a fresh image each time a page prints. If there is no chart
                // control, the page is left blank.
                ev.Graphics.DrawImage(m_pControl.Draw(), bounds);
            }
        }


        System.Drawing.FontStyle ConvertFontStyle(enFontStyle.FontStyle fontStyle)
        {
            System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;
            // System.Drawing.FontStyle.Regular is zero, so OR-ing it changes nothing, and only the
            // Bold branch adds a flag. The flags combine, so a native value with both bold and
            // italic gives Bold | Italic.
            fs |= ((fontStyle & enFontStyle.FontStyle.FONTSTYLE_BOLD)== 0) ? System.Drawing.FontStyle.Regular : System.Drawing.FontStyle.Bold;
            if ((fontStyle & enFontStyle.FontStyle.FONTSTYLE_ITALIC) != 0) fs |= System.Drawing.FontStyle.Italic;
            if ((fontStyle & enFontStyle.FontStyle.FONTSTYLE_STRIKETHROUGH) != 0) fs |= System.Drawing.FontStyle.Strikeout;
            if ((fontStyle & enFontStyle.FontStyle.FONTSTYLE_UNDERLINE) != 0) fs |= System.Drawing.FontStyle.Underline;
            return fs;
        }

        /// <summary>
        /// Unpacks red from the low byte, green from the next byte and blue from the byte after
        /// that, and ignores the top byte. For example, clr = 16*65536 + 32*256 + 64 gives red 64,
        /// green 32 and blue 16.
        /// </summary>
        System.Drawing.Color ConvertColorRef(uint clr, byte alpha) // max is 255
        {
            uint red = clr % 256u;
            uint green = (clr / 256u) % 256u;
            uint blue = (clr / 65536u) % 256u;
            return System.Drawing.Color.FromArgb(alpha, (int)red, (int)green, (int)blue);
        }

        System.Drawing.Color ConvertColorRef(uint clr)
        {
            // Uses full opacity, alpha 255.
            return ConvertColorRef(clr, 255);
        }

        unsafe uint ConvertColor(ComponentArt.Charting.ChartColor clr, byte* alpha)
        {
            uint COLORREF;
            // Chart colors that cannot be turned into a single Color give 0, and in that case the
            // alpha target is left untouched.
            if (clr.CanConvertToColor())
            {
                // This is the inverse of ConvertColorRef: R=64, G=32, B=16 gives 64 + 8192 +
                // 1048576 = 1056832.
                COLORREF = (uint)((clr.Color.R + clr.Color.G * 256u) + clr.Color.B * 65536u);
                // Alpha is optional: pass null to skip it, as the one-argument overload does.
                if (alpha != null)
                {
                    (*alpha) = (byte)clr.Color.A;
                }
            }
            else
            {
                COLORREF = 0u;
            }

            return COLORREF;
        }

        unsafe uint ConvertColor(ComponentArt.Charting.ChartColor clr)
        {
            return ConvertColor(clr, null);
        }

        unsafe ComponentArt.Charting.DataPointLabelKind GetDataPointLabelKind(
            enDataPointLabelKind.DataPointLabelKind *which)
        {
            // Reads the enum through an int pointer with no null check, so callers must pass a
            // valid pointer. A raw value of 1 gives Value, 2 gives Percent, and anything else
            // gives None.
            switch (*(int*)which)
            {
                case 1:
                    {
                        return ComponentArt.Charting.DataPointLabelKind.Value;
                    }
                case 2:
                    {
                        return ComponentArt.Charting.DataPointLabelKind.Percent;
                    }
                default:
                    {
                        return ComponentArt.Charting.DataPointLabelKind.None;
                    }
            }
        }

        unsafe ComponentArt.Charting.LabelPositionKind GetLabelPositionKind(enLabelPositionKind.LabelPositionKind * which)
        {
            // Subtracting 1 shifts the native numbering down: a raw value of 1 gives AboveLeft, 5
            // gives Center and 10 gives Outside. A raw value of 0, a negative value or one above
            // 10 gives None.
            switch (*(int*)which - 1)
            {
                case 0:
                    {
                        return ComponentArt.Charting.LabelPositionKind.AboveLeft;
                    }
                case 1:
                    {
                        return ComponentArt.Charting.LabelPositionKind.Above;
                    }
                case 2:
                    {
                        return ComponentArt.Charting.LabelPositionKind.AboveRight;
                    }
                case 3:
                    {
                        return ComponentArt.Charting.LabelPositionKind.Left;
                    }
                case 4:
                    {
                        return ComponentArt.Charting.LabelPositionKind.Center;
                    }
                case 5:
                    {
                        return ComponentArt.Charting.LabelPositionKind.Right;
                    }
                case 6:
                    {
                        return ComponentArt.Charting.LabelPositionKind.BelowLeft;
                    }
                case 7:
                    {
                        return ComponentArt.Charting.LabelPositionKind.Below;
                    }
                case 8:
                    {
                        return ComponentArt.Charting.LabelPositionKind.BelowRight;
                    }
                case 9:
                    {
                        return ComponentArt.Charting.LabelPositionKind.Outside;
                    }
                default:
                    {
                        return ComponentArt.Charting.LabelPositionKind.None;
                    }
            }
        }

        unsafe ComponentArt.Charting.LabelStyleKind GetLabelStyleKind(enLabelStyleKind.LabelStyleKind* which)
        {
            // A raw value of 1 gives Arrow, 2 gives Line, and every other value gives Simple.
            switch (*(int*)which)
            {
                case 1:
                    {
                        return ComponentArt.Charting.LabelStyleKind.Arrow;
                    }
                case 2:
                    {
                        return ComponentArt.Charting.LabelStyleKind.Line;
                    }
                default:
                    {
                        return ComponentArt.Charting.LabelStyleKind.Simple;
                    }
            }
        }

        ReverseDirectionStyle GetReverseDirectionStyle(enReverseDirectionStyle.ReverseDirectionStyle which)
        {
            switch (which)
            {
                case enReverseDirectionStyle.ReverseDirectionStyle.REVERSEDIRECTIONSTYLE_TOPTOBOTTOM:
                    {
                        return ComponentArt.Charting.ReverseDirectionStyle.TopToBottom;
                    }
                case enReverseDirectionStyle.ReverseDirectionStyle.REVERSEDIRECTIONSTYLE_BOTTOMTOTOP:
                    {
                        return ComponentArt.Charting.ReverseDirectionStyle.BottomToTop;
                    }
                default:
                    {
                        // Unknown values give TopToBottom, the same as the explicit TOPTOBOTTOM
                        // case.
                        return ComponentArt.Charting.ReverseDirectionStyle.TopToBottom;
                    }
            }
        }

        ReverseSideStyle GetReverseSideStyle(enReverseSideStyle.ReverseSideStyle which)
        {
            switch (which)
            {
                case enReverseSideStyle.ReverseSideStyle.REVERSESIDESTYLE_RIGHTTOLEFT:
                    {
                        return ComponentArt.Charting.ReverseSideStyle.RightToLeft;
                    }
                case enReverseSideStyle.ReverseSideStyle.REVERSESIDESTYLE_LEFTTORIGHT:
                    {
                        return ComponentArt.Charting.ReverseSideStyle.LeftToRight;
                    }
                default:
                    {
                        // Unknown values map to the library's Default side style rather than to
                        // either explicit direction.
                        return ComponentArt.Charting.ReverseSideStyle.Default;
                    }
            }
        }

        /// <summary>
        /// The bool is marshalled as a single byte, so native callers receive 1 or 0.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool SetSeriesLabelStyle(ChartSeriesID* series, ChartElementID* element, int labelIndex)
        {
            // Returns false for every input and changes no chart state.
            return false;
        }
    }
}
