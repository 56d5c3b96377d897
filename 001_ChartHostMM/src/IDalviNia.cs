/*
 * Writes diagnostic text to the console or to a log file, chosen by a mode value fixed at
 * construction, and declares an abstract set of chart operations whose parameters are raw pointers
 * and one-byte booleans for calls across a native boundary. A CLogging instance is built from a
 * native wide-character path. In file mode, OpenLog must run before any output reaches the file,
 * and CloseLog flushes and releases it. Each Write or WriteLine first emits a timestamp once per
 * line, because the stamp flag is cleared only by WriteLine. IDalviNia_ref has only abstract
 * members, so implementers supply all behaviour.
 */
using System;
using System.Runtime.InteropServices;

namespace DalviNia
{
  using ColorKind = enColorKind.ColorKind;
  using AtAxis = enAtAxis.AtAxis;
  using ChartStyles = enChartStyles.ChartStyles;
  using Axis = enAxis.Axis;
  using ChartCompositeKind = enChartCompositeKind.ChartCompositeKind;
  using ChartPalette = enChartPalette.ChartPalette;
  using PieLabelPosKind = enPieLabelPosKind.PieLabelPosKind;
  using LineStyle = enLineStyle.LineStyle;
  using AxisAnnotation = enAxisAnnotation.AxisAnnotation;
  using FontStyle = enFontStyle.FontStyle;
  using LegendPosition = enLegendPosition.LegendPosition;
  using ProjectionKind = enProjectionKind.ProjectionKind;
  using LabelStyleProp = enLabelStyleProp.LabelStyleProp;
  using PaletteColorProp = enPaletteColorProp.PaletteColorProp;
  using SeriesCoordprop = enSeriesCoordprop.SeriesCoordprop;
  using DPLabelStyleProp = enDPLabelStyleProp.DPLabelStyleProp;
  using LegendLayout = enLegendLayout.LegendLayout;
  using ChartFrameKind = enChartFrameKind.ChartFrameKind;

  /// <summary>
  /// Output happens only while m_bLogging is true. A mode other than the two constants below makes
  /// every write produce nothing, because no switch case matches, although the timestamp flags
  /// still change.
  /// </summary>
  class CLogging
  {
    /// <summary>
    /// Mode 1 sends text to standard output, and no file is ever opened.
    /// </summary>
    private const uint DebugMode_Console = 1;
    /// <summary>
    /// Mode 2 sends text through m_StreamWriter, which exists only between OpenLog and CloseLog.
    /// </summary>
    private const uint DebugMode_File = 2;

    /// <summary>
    /// Master switch set by the constructor. OpenFileStream clears it when the file can't be
    /// created, which silences every later write on this instance.
    /// </summary>
    private bool m_bLogging;
    private uint m_DebugMode;
    /// <summary>
    /// Copied from the native buffer in the constructor, so it stays valid after that buffer is
    /// freed.
    /// </summary>
    private string m_LogFile;
    /// <summary>
    /// Null before OpenLog, after CloseLog, after a failed open and in console mode. Each file-mode
    /// write checks for null and skips output in that case.
    /// </summary>
    private System.IO.StreamWriter m_StreamWriter;
    /// <summary>
    /// m_bTimeStamped records that the current line already has its stamp, and WriteLine clears it.
    /// m_bFirst picks the dated stamp format for the first stamp only.
    /// </summary>
    private bool m_bTimeStamped, m_bFirst;

    /// <summary>
    /// FileMode.Create truncates an existing file, so each successful open starts the log over. On
    /// any exception the error goes to the console instead of the file, and logging is switched
    /// off.
    /// </summary>
    private void OpenFileStream()
    {
      try
      {
        m_StreamWriter = new System.IO.StreamWriter(
          new System.IO.FileStream( m_LogFile, System.IO.FileMode.Create, System.IO.FileAccess.Write ) );
      }
      catch( Exception e )
      {
        Console.WriteLine( "DalviNia::CLogging::OpenFileStream - Exception - {0}", e.ToString() );
        m_bLogging = false;
      }

      // This null test also covers the catch path. The header line gets no timestamp and is not
      // flushed here; it reaches the file with the next flushing write or with CloseLog.
      if( null == m_StreamWriter )
        m_bLogging = false;
      else
        m_StreamWriter.WriteLine( "CLogging::OpenFileStream - Log Started!" );
    }

    /// <summary>
    /// A second call finds the writer null and does nothing. m_bLogging stays set, so later
    /// file-mode writes pass the logging test but are skipped by their own null checks until
    /// OpenLog runs again.
    /// </summary>
    private void CloseFileStream()
    {
      if( m_StreamWriter != null )
      {
        m_StreamWriter.Flush();
        m_StreamWriter.Close();
        m_StreamWriter = null;
      }
    }

    /// <summary>
    /// LogFile must point to a null-terminated UTF-16 string. The string constructor copies its
    /// characters at once, so the native buffer needn't outlive this call. No file is opened here;
    /// that waits for OpenLog.
    /// </summary>
    public unsafe CLogging( [MarshalAs( UnmanagedType.U1 )] bool bLogging,
      uint DebugMode, char* LogFile )
    {
      m_bLogging = bLogging;
      m_DebugMode = DebugMode;
      m_LogFile = new string( LogFile );
      m_StreamWriter = null;
      m_bTimeStamped = false;
      m_bFirst = true;
    }

    [return: MarshalAs( UnmanagedType.U1 )]
    public bool IsLogging()
    {
      return m_bLogging;
    }

    /// <summary>
    /// Only file mode needs setup, so in console mode this does nothing.
    /// </summary>
    public void OpenLog()
    {
      if( m_bLogging && DebugMode_File == m_DebugMode )
        OpenFileStream();
    }

    public void CloseLog()
    {
      if( m_bLogging && DebugMode_File == m_DebugMode )
        CloseFileStream();
    }

    /// <summary>
    /// Leaves m_bTimeStamped set, so text written after it on the same line gets no second stamp.
    /// The file branch expands the format with String.Format to match what Console.Write does with
    /// the same arguments, then flushes so the file holds everything written so far.
    /// </summary>
    public void Write( string format, object obj1 )
    {
      if( m_bLogging )
      {
        WriteTimeStamp();
        switch( m_DebugMode )
        {
          case DebugMode_Console:
            Console.Write( format, obj1 );
            break;
          case DebugMode_File:
            if( null != m_StreamWriter )
            {
              m_StreamWriter.Write( String.Format( format, obj1 ) );
              m_StreamWriter.Flush();
            }
            break;
        }
      }
    }

    /// <summary>
    /// The string is written as given with no formatting, so braces in str appear literally.
    /// </summary>
    public void Write( string str )
    {
      if( m_bLogging )
      {
        WriteTimeStamp();
        switch( m_DebugMode )
        {
          case DebugMode_Console:
            Console.Write( str );
            break;
          case DebugMode_File:
            if( null != m_StreamWriter )
            {
              m_StreamWriter.Write( str );
              m_StreamWriter.Flush();
            }
            break;
        }
      }
    }

    /// <summary>
    /// Clearing m_bTimeStamped after the newline makes the next write of any kind begin with a
    /// fresh stamp.
    /// </summary>
    public void WriteLine( string format, object obj1, object obj2, object obj3, object obj4 )
    {
      if( m_bLogging )
      {
        WriteTimeStamp();
        switch( m_DebugMode )
        {
          case DebugMode_Console:
            Console.WriteLine( format, obj1, obj2, obj3, obj4 );
            break;
          case DebugMode_File:
            if( null != m_StreamWriter )
            {
              // The four values are packed into an array so that the call binds to the
              // params-array overload of WriteLine. The file then receives the same text the
              // console branch prints.
              m_StreamWriter.WriteLine( format, new object[4] { obj1, obj2, obj3, obj4 } );
              m_StreamWriter.Flush();
            }
            break;
        }
        m_bTimeStamped = false;
      }
    }

    /// <summary>
    /// Same flow as the four-argument form, with three values passed straight to the matching
    /// overloads.
    /// </summary>
    public void WriteLine( string format, object obj1, object obj2, object obj3 )
    {
      if( m_bLogging )
      {
        WriteTimeStamp();
        switch( m_DebugMode )
        {
          case DebugMode_Console:
            Console.WriteLine( format, obj1, obj2, obj3 );
            break;
          case DebugMode_File:
            if( null != m_StreamWriter )
            {
              m_StreamWriter.WriteLine( format, obj1, obj2, obj3 );
              m_StreamWriter.Flush();
            }
            break;
        }
        m_bTimeStamped = false;
      }
    }

    /// <summary>
    /// Same flow with two format values.
    /// </summary>
    public void WriteLine( string format, object obj1, object obj2 )
    {
      if( m_bLogging )
      {
        WriteTimeStamp();
        switch( m_DebugMode )
        {
          case DebugMode_Console:
            Console.WriteLine( format, obj1, obj2 );
            break;
          case DebugMode_File:
            if( null != m_StreamWriter )
            {
              m_StreamWriter.WriteLine( format, obj1, obj2 );
              m_StreamWriter.Flush();
            }
            break;
        }
        m_bTimeStamped = false;
      }
    }

    /// <summary>
    /// Same flow with one format value.
    /// </summary>
    public void WriteLine( string format, object obj1 )
    {
      if( m_bLogging )
      {
        WriteTimeStamp();
        switch( m_DebugMode )
        {
          case DebugMode_Console:
            Console.WriteLine( format, obj1 );
            break;
          case DebugMode_File:
            if( null != m_StreamWriter )
            {
              m_StreamWriter.WriteLine( format, obj1 );
              m_StreamWriter.Flush();
            }
            break;
        }
        m_bTimeStamped = false;
      }
    }

    /// <summary>
    /// Unformatted form: braces in str are written literally, and the line ending resets the stamp
    /// flag as in the other WriteLine overloads.
    /// </summary>
    public void WriteLine( string str )
    {
      if( m_bLogging )
      {
        WriteTimeStamp();
        switch( m_DebugMode )
        {
          case DebugMode_Console:
            Console.WriteLine( str );
            break;
          case DebugMode_File:
            if( null != m_StreamWriter )
            {
              m_StreamWriter.WriteLine( str );
              m_StreamWriter.Flush();
            }
            break;
        }
        m_bTimeStamped = false;
      }
    }

    /// <summary>
    /// The flag is set before calling Write because Write calls back into this method. Setting it
    /// first makes that inner call return at once instead of recursing without end. The first stamp
    /// has the pattern yyyy-MM-dd HH:mm:ss.ff followed by an arrow. Later stamps keep only the
    /// time, for example 14:03:07.25 followed by the arrow, where ff is hundredths of a second of
    /// local time.
    /// </summary>
    public void WriteTimeStamp()
    {
      if( ! m_bTimeStamped )
      {
        m_bTimeStamped = true;
        if( m_bFirst )
        {
          Write( DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss.ff => " ) );
          m_bFirst = false;
        }
        else
          Write( DateTime.Now.ToString( "HH:mm:ss.ff => " ) );
      }
    }

    /// <summary>
    /// Reads pStream from its current position to the end and emits it as one line, with no
    /// timestamp and no change to m_bTimeStamped. In file mode there is no flush here, so the text
    /// reaches disk with the next flushing write or CloseLog. Read errors are printed to the
    /// console whatever the mode.
    /// </summary>
    public void WriteStream( System.IO.Stream pStream )
    {
      if( m_bLogging )
      {
        System.IO.TextReader rdr = new System.IO.StreamReader( pStream );
        try
        {
          switch( m_DebugMode )
          {
            case DebugMode_Console:
              Console.WriteLine( rdr.ReadToEnd() );
              break;
            case DebugMode_File:
              if( null != m_StreamWriter )
                m_StreamWriter.WriteLine( rdr.ReadToEnd() );
              break;
          }
        }
        catch( Exception e )
        {
          Console.WriteLine( e.ToString() );
        }
      }
    }

    /// <summary>
    /// Each line goes through WriteLine, so each gets its own stamp. Environment.Version is the
    /// version of the common language runtime.
    /// </summary>
    public void ReportSystemInfo()
    {
      WriteLine( "Enviroment Version:{0}", Environment.Version.ToString() );
      WriteLine( "OS Version:{0}", Environment.OSVersion.ToString() );
    }
  }

  /// <summary>
  /// Abstract chart-control contract. Each bool return or parameter is marshalled as a single byte
  /// (U1) so that it matches a one-byte native boolean. Pointer arguments must point at memory the
  /// caller keeps valid for the length of the call.
  /// </summary>
  abstract class IDalviNia_ref
  {
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetTitle( NativeString* pTitle );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetQuality( int Quality, double drawPercision );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetFastRendering( [MarshalAs( UnmanagedType.U1 )] bool bUseFastRenderer );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetMainStyle( ChartStyles Style );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetMainCompositionKind( ChartCompositeKind Kind );

    /// <summary>
    /// Like AddSeries, AppendCompositeSeries, AddLabelStyle, AddPalette and GetCurPaletteID, it
    /// takes as its first parameter p0 a pointer of the same type it returns.
    /// </summary>
    public abstract unsafe ChartSeriesID* AddCompositeSeries( ChartSeriesID* p0,
      NativeString* pLabel, ChartStyles enStyle, ChartCompositeKind enKind );

    /// <summary>
    /// This overload and the next differ only in the label, which is either a NativeString pointer
    /// or a raw char pointer.
    /// </summary>
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool StartCompositeSeries( NativeString* pLabel,
      ChartStyles enStyle, ChartCompositeKind enKind );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool StartCompositeSeries( char* pLabel, ChartStyles enStyle,
      ChartCompositeKind enKind );

    /// <summary>
    /// Three overloads: this one takes a series id and returns a series id pointer; the next two
    /// return bool. The last of them takes nData doubles at pData instead of a NativeDataSeries.
    /// </summary>
    public abstract unsafe ChartSeriesID* AppendCompositeSeries( ChartSeriesID* p0,
      ChartSeriesID* id, NativeString* pLabel, NativeDataSeries* Data, double Transparency );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool AppendCompositeSeries( NativeString* Label,
      NativeDataSeries* Data, double Transparency );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool AppendCompositeSeries( char* pLabel,
      double* pData, int nData, double Transparency );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool EndCompositeSeries();

    public abstract unsafe ChartSeriesID* AddSeries( ChartSeriesID* p0,
      NativeString* pLabel, NativeDataSeries* pData,
      [MarshalAs( UnmanagedType.U1 )] bool bAxisX,
      double Transparency, double shift,
      [MarshalAs( UnmanagedType.U1 )] bool bCreateLabels );

    /// <summary>
    /// Each SetSharedAxisX, Y and Z overload reads nData elements at pData: an array of nData
    /// character-string pointers, or nData doubles, or nData ints. The Y and Z groups have the same
    /// three forms.
    /// </summary>
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetSharedAxisX( char** pData, int nData );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetSharedAxisX( double* pData, int nData );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetSharedAxisX( int* pData, int nData );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetSharedAxisY( char** pData, int nData );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetSharedAxisY( double* pData, int nData );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetSharedAxisY( int* pData, int nData );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetSharedAxisZ( char** pData, int nData );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetSharedAxisZ( double* pData, int nData );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetSharedAxisZ( int* pData, int nData );

    /// <summary>
    /// The axis is chosen by the Axis value instead of by method name, and the data comes as one of
    /// three native structures.
    /// </summary>
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetSharedAxis( Axis axis, NativeAxisData* Data );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetSharedAxis( Axis axis, NativeDataSeries* Data );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetSharedAxis( Axis axis, NativeAxisSeries* Data );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetView( double x, double y, double z );

    /// <summary>
    /// Two overloads: a palette given by an element id, the type AddPalette and GetCurPaletteID
    /// return, or one of the ChartPalette values.
    /// </summary>
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetPalette( ChartElementID* elementID );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetPalette( ChartPalette Palette );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool ShowLegend( [MarshalAs( UnmanagedType.U1 )] bool bShow );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool ChangeSeriesDPProperty( DPPropVal* val,
                                                        ChartSeriesID* SeriesID,
                                                        int ItemIndex );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetPieLabelPosition( PieLabelPosKind Kind );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetSeriesSylesRelativeHeight( ChartStyles Styles, double value );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetSeriesSylesLineStyle( ChartStyles Styles, LineStyle LineStyle );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetLabelExpression( ChartSeriesID* SeriesID,
      int LabelIndex, NativeString* Expression );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool DataBind();
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool ClearData();
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool Print();
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetAxisAnnotationRotate( AxisAnnotation axis,
      [MarshalAs( UnmanagedType.U1 )] bool bRotate, AtAxis atAxis );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetAxisAnnotationTitle( AxisAnnotation axis,
      NativeString* szTitle, AtAxis atAxis );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetAxisAnnotationFormat( AxisAnnotation axis,
      NativeString* szFormat, AtAxis atAxis );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetAxisAnnotationRotationAngle( AxisAnnotation axis,
      double degrees, AtAxis atAxis );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetViewKind( ProjectionKind kind );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetView2DLightingOff( [MarshalAs( UnmanagedType.U1 )] bool bOff );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetViewMargins( double left, double top, double right, double bottom );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetViewDirection( double x, double y, double z );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool ResizeMarginsToFitLabels(
                  [MarshalAs( UnmanagedType.U1 )] bool bOn );
    
    /// <summary>
    /// Returns an element id, the type that SetSeriesLabelStyle and SetFontAnnotation accept.
    /// </summary>
    public abstract unsafe ChartElementID* AddLabelStyle( ChartElementID* p0, LabelStyleProp prop,
                                                          CustomLabelStyle* LabelStyle,
                                                          ChartElementID* existing );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetSeriesLabelStyle( ChartSeriesID* series,
                                                     ChartElementID* element,int labelIndex );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetFontAnnotation( ChartElementID* labelStyleID,
                                                   AxisAnnotation axis, AtAxis atAxis, int index );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetFontAnnotationLabels( ChartElementID* labelStyleID,
                                                         AxisAnnotation axis, AtAxis atAxis );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetFontAnnotationLabel( int index, NativeString* fontName,
                                                        double pointSize,
                                                        FontStyle fontStyle,
                                                        AxisAnnotation axis, AtAxis atAxis );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetFontTitle( NativeString* fontName, double pointSize,
                                              FontStyle fontStyle, int index );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetFontLegend( NativeString* fontName, double pointSize,
                                               FontStyle fontStyle );
    
    /// <summary>
    /// Uses the same id-pointer pattern as AddLabelStyle, with a CustomPalette structure and an
    /// existing id passed alongside.
    /// </summary>
    public abstract unsafe ChartElementID* AddPalette( ChartElementID* p0,
                                                       PaletteColorProp prop,
                                                       CustomPalette* customPal,
                                                       ChartElementID* existingID );
    
    public abstract unsafe ChartElementID* GetCurPaletteID( ChartElementID* p0 );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool GetPalette( ChartElementID* id,
                                            PaletteColorProp prop,
                                            CustomPalette* customPal );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetColorAnnotationLabel( ColorKind kind,
                                                  int index, uint clr, AxisAnnotation axis,
                                                  AtAxis atAxis );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetColor( ColorKind kind, uint clr );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetFrameKind( ChartFrameKind kind );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetLegendPosition( LegendPosition pos );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetLegendLayout( LegendLayout layout );

    /// <summary>
    /// Loads from a named file. The LoadTemplateMemory overloads below accept narrow template text,
    /// wide template text, a NativeString, or a char pointer whose length is given by nLength.
    /// </summary>
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool LoadTemplateFile( NativeString* filename );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool LoadTemplateMemory( NativeTemplateText* str );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool LoadTemplateMemory( NativeWideTemplateText* str );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool LoadTemplateMemory( NativeString* str );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool LoadTemplateMemory( char* str, int nLength );

    /// <summary>
    /// Store counterparts of the load members, to a file or into a NativeTemplateText structure.
    /// </summary>
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool StoreTemplateFile( NativeString* filename );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool StoreTemplateMemory( NativeTemplateText* str );

    public abstract unsafe int GetInsertionIndex( ChartSeriesID* id );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool GetSeriesName( ChartSeriesID* id, NativeString* name );

    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool ChangeSeriesDPLabelStyleProp( ChartSeriesID* SeriesID,
                                                              DPLabelStyleProp prop,
                                                              DPLabelStyle* labelStyle,
                                                              int index,
                                                              [MarshalAs( UnmanagedType.U1 )]
                                                              bool bCreate );
    /// <summary>
    /// Update is the only member with no return value. Its bInvalidate flag is still marshalled as
    /// one byte.
    /// </summary>
    public abstract void Update( [MarshalAs( UnmanagedType.U1 )] bool bInvalidate );

    /// <summary>
    /// Takes the label style as an element id, in the parameter __unnamed002.
    /// </summary>
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetLabelStyleName( ChartSeriesID* SeriesID,
                                                 int LabelIndex,
                                                 ChartElementID* __unnamed002 );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool PrintWithDialog();
    
    /// <summary>
    /// The column and row item counts are two separate setters, each taking one int.
    /// </summary>
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetLegendNumberOfItemsInColumn( int val );
    
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract bool SetLegendNumberOfItemsInRow( int val );

    /// <summary>
    /// The value arrives through a DataValue pointer, and prop chooses the coordinate property to
    /// set.
    /// </summary>
    [return: MarshalAs( UnmanagedType.U1 )]
    public abstract unsafe bool SetSeriesCoordinateValue( ChartSeriesID* SeriesID,
                                                          SeriesCoordprop prop, DataValue* value );
  }
}
