using System;
using System.Collections;
using System.util;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using update.Lib;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.xml;
using ITextImage = iTextSharp.text.Image;

namespace update.PlugIns.Reporting.Pdf {

    public class ReportTextHandler : TextHandler {
        #region attributes

        // flags for parsing
        bool _startWithBarcode;

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ean")]
        bool _startWithBarcodeEanSupp;

        // to be used in all methods
        readonly PdfWriter _writer;

        BarcodeType _barcodeType;
        BaseFont _font;
        BaseColor _barColor;
        BaseColor _barText;
        bool _isHeaderTag;
        bool _isFooterTag;
        bool _isFooterHeaderTextTag;
        #endregion

        private void Init() {
            _writer.SetMargins(100, 100, 100, 100);
            _writer.PageEvent = _pageEventHandler;
        }

        int _height = -1;

        int _width = -1;

        int _heightEs = -1;

        int _widthEs = -1;

        string _codeType = String.Empty;

        readonly IList<Barcode> _barcodes = new List<Barcode>();

        readonly PdfPageEvent _pageEventHandler = new PdfPageEvent();

        INullValueDictionary<string, string> _footerHeaderTextAttr = new NullValueDictionary<string, string>();

        public ReportTextHandler(IDocListener document, PdfWriter writer) : base(document) {
            _writer = writer;
            Init();
        }

        public ReportTextHandler(IDocListener document, iTextSharp.text.html.HtmlTagMap myTags, PdfWriter writer) : base(document, myTags) {
            _writer = writer;
            Init();
        }

        public ReportTextHandler(IDocListener document, iTextSharp.text.html.HtmlTagMap myTags, BaseFont bf, PdfWriter writer) : base(document, myTags, bf) {
            _writer = writer;
            Init();
        }

        static int ParseBarcodeType(string type) {
            return
                type.Equals("ean13", StringComparison.OrdinalIgnoreCase) ? BarcodeEan.EAN13 :
                type.Equals("ean8", StringComparison.OrdinalIgnoreCase) ? BarcodeEan.EAN8 :
                type.Equals("upca", StringComparison.OrdinalIgnoreCase) ? BarcodeEan.UPCA :
                type.Equals("upce", StringComparison.OrdinalIgnoreCase) ? BarcodeEan.UPCE :
                type.Equals("supp5", StringComparison.OrdinalIgnoreCase) ? BarcodeEan.SUPP5 :
                type.Equals("supp2", StringComparison.OrdinalIgnoreCase) ? BarcodeEan.SUPP2 : 0;
        }

        public override void Characters(string content, int start, int length) {
            if (_startWithBarcode) {
                ProcessBarcode(content);
                return;
            }
            if (_isHeaderTag) {
                ProcessHeaderTag(content);
                return;
            }
            if (_isFooterTag) {
                ProcessFooterTag(content);
                return;
            }
            base.Characters(content, start, length);
        }

        void ProcessFooterTag(string content) {
            if (_isFooterHeaderTextTag) {
                WriteTextToFooter(_footerHeaderTextAttr, content);
            }
        }

        void ProcessHeaderTag(string content) {
            if (_isFooterHeaderTextTag) {
                WriteTextToHeader(_footerHeaderTextAttr, content);
            }
        }

        void ProcessBarcode(string content) {
            var cb = _writer.DirectContent;

            ITextImage img = null;
            content = content.Trim();
            switch (_barcodeType) {
                case BarcodeType.Barcode39:
                    var code39 = new Barcode39 {
                        Code = content
                    };
                    if (_codeType.Equals("extended", StringComparison.OrdinalIgnoreCase)) {
                        code39.Extended = true;
                    }
                    code39.Font = _font;
                    img = code39.CreateImageWithBarcode(cb, _barColor, _barText);
                    break;
                case BarcodeType.Barcode128:
                    var code128 = new Barcode128 {
                        Code = content
                    };
                    if (_codeType.Equals("code128", StringComparison.OrdinalIgnoreCase)) {
                        code128.CodeType = Barcode128.CODE128;
                    }
                    else if (_codeType.Equals("code128_ucc", StringComparison.OrdinalIgnoreCase)) {
                        code128.CodeType = Barcode128.CODE128_UCC;
                    }
                    else if (_codeType.Equals("code128_raw", StringComparison.OrdinalIgnoreCase)) {
                        code128.CodeType = Barcode128.CODE128_RAW;
                    }
                    code128.Font = _font;
                    img = code128.CreateImageWithBarcode(cb, _barColor, _barText);
                    break;
                case BarcodeType.BarcodeEan:
                    var barcodeEan = new BarcodeEan {
                        Code = content,
                        CodeType = ParseBarcodeType(_codeType),
                        Font = _font
                    };
                    if (_startWithBarcodeEanSupp) {
                        _barcodes.Add(barcodeEan);
                        break;
                    }
                    img = barcodeEan.CreateImageWithBarcode(cb, _barColor, _barText);
                    break;
                case BarcodeType.BarcodeInter25:
                    var intr = new BarcodeInter25 {
                        Font = _font,
                        Code = content
                    };
                    img = intr.CreateImageWithBarcode(cb, _barColor, _barText);
                    break;
                case BarcodeType.BarcodePostnet:
                    var postnet = new BarcodePostnet {
                        Code = content
                    };
                    if (_codeType.Equals("postnet", StringComparison.OrdinalIgnoreCase)) {
                        postnet.CodeType = BarcodePostnet.POSTNET;
                    }
                    else if (_codeType.Equals("planet", StringComparison.OrdinalIgnoreCase)) {
                        postnet.CodeType = BarcodePostnet.PLANET;
                    }

                    postnet.Font = _font;
                    img = postnet.CreateImageWithBarcode(cb, _barColor, _barText);
                    break;
                case BarcodeType.BarcodePdf417:
                    var pdf417 = new BarcodePdf417();
                    pdf417.SetText(content);
                    img = ITextImage.GetInstance(pdf417.CreateDrawingImage(System.Drawing.Color.FromArgb(_barColor.ToArgb()), System.Drawing.Color.White), SkiaSharp.SKEncodedImageFormat.Jpeg, 100);
                    break;
                case BarcodeType.BarcodeDatamatrix:
                    var matrix = new BarcodeDatamatrix();
                    matrix.Generate(content);
                    img = matrix.CreateImage();
                    break;
                case BarcodeType.BarcodeCodebar:
                    var codeBar = new BarcodeCodabar {
                        Code = content,
                        StartStopText = true,
                        Font = _font
                    };
                    img = codeBar.CreateImageWithBarcode(cb, _barColor, _barText);
                    break;
            }

            if (img == null) {
                return;
            }

            if (_width > 0) {
                img.ScaleAbsoluteWidth(_width);
            }
            if (_height > 0) {
                img.ScaleAbsoluteHeight(_height);
            }

            AddImage(img);
        }

        static Font CreateFont(INullValueDictionary<string, string> attributes) {
            if (attributes["font"] == null) {
                return null;
            }
            string fontFamily = attributes["font"].ToString();
            int size = Convert.ToInt32(attributes["size"]);
            if (size == 0) {
                size = 10;
            }
            string encoding = string.IsNullOrEmpty(attributes["encoding"]) ? BaseFont.CP1252 : attributes["encoding"].ToString();
            bool embedded = string.IsNullOrEmpty(attributes["embedded"]) || Convert.ToBoolean(attributes["embedded"]);
            string style = attributes[FontStyleAttribute];

            string colorName = attributes["color"];
            var baseColor = BaseColor.Black;
            if (!string.IsNullOrEmpty(colorName)) {
                if (colorName.IndexOf('#') != -1) {
                    colorName = colorName.Replace("#", string.Empty);
                }
                if (colorName.Length == 6) {
                    baseColor = new BaseColor(int.Parse(colorName, NumberStyles.AllowHexSpecifier));
                }
            }
            var fontStyle = ParseFontStyle(style ?? string.Empty);

            return new Font(BaseFont.CreateFont(fontFamily, encoding, embedded), size, fontStyle, baseColor);
        }

        static int ParseFontStyle(string style) {
            int n = 0;
            char[] sep = {
                ','
            };
            var st = style.Split(sep);
            foreach (var s in st) {
                switch (s.ToLower(CultureInfo.CurrentCulture).Trim()) {
                    case "bold":
                        n |= Font.BOLD;
                        break;
                    case "italic":
                        n |= Font.ITALIC;
                        break;
                    case "underline":
                        n |= Font.UNDERLINE;
                        break;
                    case "strikethru":
                        n |= Font.STRIKETHRU;
                        break;
                    default:
                        n = 0;
                        break;
                }
            }
            return n;
        }

        void ProcessEndElementBarcode() {
            _startWithBarcode = false;
            if (!_startWithBarcodeEanSupp) {
                return;
            }
            var cb = _writer.DirectContent;

            _startWithBarcodeEanSupp = false;

            if (_barcodes.Count != 2) {
                throw new ArgumentException("Maximum two child BarcodeEAN are allowed for BarcodeEANSUPP");
            }
            var be1 = (BarcodeEan) _barcodes[0];
            var be2 = (BarcodeEan) _barcodes[1];
            if (_supportedBarcodeTypes.Contains(be1.CodeType)) {
                if (!_supportedSupplementTypes.Contains(be2.CodeType)) {
                    throw new ArgumentException("Wrong type of BarcodeEAN");
                }
            }
            else if (_supportedSupplementTypes.Contains(be1.CodeType)) {
                if (_supportedBarcodeTypes.Contains(be2.CodeType)) {
                    be1 = (BarcodeEan) _barcodes[1];
                    be2 = (BarcodeEan) _barcodes[0];
                }
                else {
                    throw new ArgumentException("Wrong type of BarcodeEAN");
                }
            }

            var img = new BarcodeEansupp(be1, be2).CreateImageWithBarcode(cb, _barColor, _barText);
            if (_widthEs > 0) {
                img.ScaleAbsoluteWidth(_widthEs);
            }
            if (_heightEs > 0) {
                img.ScaleAbsoluteHeight(_heightEs);
            }

            if (_width > 0) {
                img.Width = _width;
            }

            Document.Add(new Phrase(new Chunk(img, 0, 0)));
        }

        public override void EndElement(string uri, string lname, string name) {
            string localName = name.ToLower(CultureInfo.CurrentCulture);
            switch (localName) {
                case NodeFooterHeaderText:
                    _footerHeaderTextAttr.Clear();
                    _isFooterHeaderTextTag = false;
                    break;
                case NodeBarcode:
                    ProcessEndElementBarcode();
                    break;
                case NodeHeader:
                case NodeFooter:
                    ProcessEndElementHeaderFooter(localName);
                    break;
                default:
                    _startWithBarcode = false;
                    base.EndElement(uri, lname, name);
                    break;
            }
        }

        void ProcessEndElementHeaderFooter(string node) {
            if (node == NodeHeader) {
                _isHeaderTag = false;
                return;
            }
            _isFooterTag = false;
        }

        void ResetDefault() {
            _barcodeType = BarcodeType.BarcodeUndefined;
            _font = null;
            _height = -1;
            _width = -1;

            _barColor = BaseColor.Black;
            _barText = BaseColor.Black;
        }

        void ProcessStartElementBarcode(INullValueDictionary<string, string> attributes) {
            ResetDefault();
            if (attributes.ContainsKey("type")) {
                string typeValue = attributes["type"].ToString().ToLower(CultureInfo.CurrentCulture);
                if (BarcodeType.Barcode39.ToString().Equals(typeValue, StringComparison.OrdinalIgnoreCase)) {
                    _barcodeType = BarcodeType.Barcode39;
                }
                else if (BarcodeType.Barcode128.ToString().Equals(typeValue, StringComparison.OrdinalIgnoreCase)) {
                    _barcodeType = BarcodeType.Barcode128;
                }
                else if (BarcodeType.BarcodeEan.ToString().Equals(typeValue, StringComparison.OrdinalIgnoreCase)) {
                    _barcodeType = BarcodeType.BarcodeEan;
                }
                else if (BarcodeType.BarcodeEansupp.ToString().Equals(typeValue, StringComparison.OrdinalIgnoreCase)) {
                    _heightEs = 0;
                    _widthEs = 0;
                    _barcodeType = BarcodeType.BarcodeEansupp;
                    _startWithBarcodeEanSupp = true;
                    if (attributes.ContainsKey("height")) {
                        _heightEs = Convert.ToInt32(attributes["height"]);
                    }
                    if (attributes.ContainsKey("width")) {
                        _widthEs = Convert.ToInt32(attributes["width"]);
                    }
                    _barcodes.Clear();
                }
                else if (BarcodeType.BarcodeInter25.ToString().Equals(typeValue, StringComparison.OrdinalIgnoreCase)) {
                    _barcodeType = BarcodeType.BarcodeInter25;
                }
                else if (BarcodeType.BarcodePostnet.ToString().Equals(typeValue, StringComparison.OrdinalIgnoreCase)) {
                    _barcodeType = BarcodeType.BarcodePostnet;
                }
                else if (BarcodeType.BarcodePdf417.ToString().Equals(typeValue, StringComparison.OrdinalIgnoreCase)) {
                    _barcodeType = BarcodeType.BarcodePdf417;
                }
                else if (BarcodeType.BarcodeDatamatrix.ToString().Equals(typeValue, StringComparison.OrdinalIgnoreCase)) {
                    _barcodeType = BarcodeType.BarcodeDatamatrix;
                }
                else if (BarcodeType.BarcodeCodebar.ToString().Equals(typeValue, StringComparison.OrdinalIgnoreCase)) {
                    _barcodeType = BarcodeType.BarcodeCodebar;
                }
                else {
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Attribute 'type'={0} is not supported", typeValue));
                }
            }
            else {
                throw new ArgumentException("Missing mandatory attribute 'type'");
            }

            PrepareAttribute(attributes);

            _startWithBarcode = true;
        }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ean")]
        void ProcessStartElementBarcodeEan(INullValueDictionary<string, string> attributes) {
            ResetDefault();
            if (attributes.ContainsKey("type")) {
                string typeValue = attributes["type"].ToString().ToLower(CultureInfo.CurrentCulture);
                if (BarcodeType.BarcodeEan.ToString().Equals(typeValue, StringComparison.OrdinalIgnoreCase)) {
                    if (!attributes.ContainsKey("codetype")) {
                        throw new ArgumentException("Missing mandatory attribute 'codetype'");
                    }

                    _barcodeType = BarcodeType.BarcodeEan;
                }
                else {
                    throw new NotSupportedException("BarcodeEANSUPP supports only BarcodeEAN as child elements");
                }
            }
            else {
                throw new ArgumentException("Missing mandatory attribute 'type'");
            }

            PrepareAttribute(attributes);

            _startWithBarcode = true;
        }

        void ProcessStartElementBarcodeSupp(INullValueDictionary<string, string> attributes) {
            ResetDefault();
            if (attributes.ContainsKey("type")) {
                string typeValue = attributes["type"].ToString().ToLower(CultureInfo.CurrentCulture);
                if (BarcodeType.BarcodeEan.ToString().Equals(typeValue, StringComparison.OrdinalIgnoreCase)) {
                    if (!attributes.ContainsKey("codetype")) {
                        throw new ArgumentException("Missing mandatory attribute 'codetype'");
                    }

                    _barcodeType = BarcodeType.BarcodeEan;
                }
                else {
                    throw new NotSupportedException("BarcodeEANSUPP supports only BarcodeEAN as child elements");
                }
            }
            else {
                throw new ArgumentException("Missing mandatory attribute 'type'");
            }

            PrepareAttribute(attributes);

            _startWithBarcode = true;
        }

        void ProcessStartElementPageCount(INullValueDictionary<string, string> attributes, string node) {
            var baseFontAndSize = this.GetBaseFontAndSize(attributes);

            int xPos = attributes["x"] == null ? 0 : Convert.ToInt32(attributes["x"]);
            int yPos = attributes["y"] == null ? 0 : Convert.ToInt32(attributes["y"]);
            var fnt = CreateFont(attributes);

            if (node == NodePageCount) {
                    if (_pageEventHandler.TemplatePageCount == null) {
                        _pageEventHandler.TemplatePageCount = _writer.DirectContent.CreateTemplate(100, 100);
                    }
                    var templatePageCount = _pageEventHandler.TemplatePageCount;

                    templatePageCount.SetFontAndSize(baseFontAndSize.Font, baseFontAndSize.Size);
                    if (_isHeaderTag) {
                        _pageEventHandler.Header.AddTemplate(templatePageCount, xPos, yPos);
                    }
                    else if (_isFooterTag) {
                        _pageEventHandler.Footer.AddTemplate(templatePageCount, xPos, yPos);
                    }
                    else {
                        var img = ITextImage.GetInstance(templatePageCount);
                        CurrentChunk = new Chunk(img, 0, 0);
                    }
                    return;
            }

            if (node != NodePageNo) {
                return;
            }

            int align = ParseAlignment(attributes["align"] == null ? String.Empty : attributes["align"].ToString());
            int rotation = attributes["rotation"] == null ? 0 : Convert.ToInt32(attributes["rotation"]);
            if (_isHeaderTag) {
                _pageEventHandler.HeaderInsertPageNumber = true;
                _pageEventHandler.HeaderPageNumberFont = fnt ?? new Font(baseFontAndSize.Font, baseFontAndSize.Size);
                _pageEventHandler.HeaderPageNumberPosX = xPos;
                _pageEventHandler.HeaderPageNumberPosY = yPos;
                _pageEventHandler.HeaderPageNumberAlignment = align;
                _pageEventHandler.HeaderPageNumberRotation = rotation;
            }
            else if (_isFooterTag) {
                _pageEventHandler.FooterInsertPageNumber = true;
                _pageEventHandler.FooterPageNumberFont = fnt ?? new Font(baseFontAndSize.Font, baseFontAndSize.Size);
                _pageEventHandler.FooterPageNumberPosX = xPos;
                _pageEventHandler.FooterPageNumberPosY = yPos;
                _pageEventHandler.FooterPageNumberAlignment = align;
                _pageEventHandler.FooterPageNumberRotation = rotation;
            }
            else {
                CurrentChunk = fnt != null ? new Chunk(_writer.CurrentPageNumber.ToString(CultureInfo.InvariantCulture), fnt) : new Chunk(_writer.CurrentPageNumber.ToString(CultureInfo.InvariantCulture));
            }
        }

        void WriteTextToFooter(INullValueDictionary<string, string> attributes, string text) {
            var baseFontAndSize = this.GetBaseFontAndSize(attributes);
            var pdfDocument = _writer.DirectContent.PdfDocument;
            if (_pageEventHandler.Footer == null) {
                _pageEventHandler.Footer = _writer.DirectContent.CreateTemplate(pdfDocument.Right - pdfDocument.Left, -pdfDocument.BottomMargin + 10);
            }

            var positionX = attributes["x"] == null ? 0 : Convert.ToSingle(attributes["x"]);
            var positionY = attributes["y"] == null ? 0 : Convert.ToSingle(attributes["y"]);
            var rotation = attributes["rotation"] == null ? 0 : Convert.ToInt32(attributes["rotation"]);
            var alignment = ParseAlignment(attributes["align"] == null ? String.Empty : attributes["align"].ToString());

            if (positionX == 0 && alignment == Element.ALIGN_RIGHT) {
                positionX = pdfDocument.Right - pdfDocument.RightMargin;
            }

            if (positionX == 0 && alignment == Element.ALIGN_CENTER) {
                positionX = (pdfDocument.Right - pdfDocument.Left) / 2;
            }

            var textFont = GetFontWithStyle(baseFontAndSize, attributes);

            ColumnText.ShowTextAligned(_pageEventHandler.Footer, alignment, new Phrase(text, textFont), positionX, positionY, rotation);
        }

        static int ParseAlignment(String alignment) {
            switch (alignment.ToLower(CultureInfo.CurrentCulture)) {
                case "left":
                    return Element.ALIGN_LEFT;
                case "right":
                    return Element.ALIGN_RIGHT;
                case "center":
                    return Element.ALIGN_CENTER;
                default:
                    return Element.ALIGN_LEFT;
            }
        }

        void WriteTextToHeader(INullValueDictionary<string, string> attributes, string text) {
            var baseFontAndSize = this.GetBaseFontAndSize(attributes);
            var pdfDocument = _writer.DirectContent.PdfDocument;
            if (_pageEventHandler.Header == null) {
                _pageEventHandler.Header = _writer.DirectContent.CreateTemplate(pdfDocument.Right - pdfDocument.Left, -pdfDocument.TopMargin + 10);
            }

            var positionX = attributes["x"] == null ? 0 : Convert.ToSingle(attributes["x"]);
            var positionY = attributes["y"] == null ? 0 : Convert.ToSingle(attributes["y"]);
            var rotation = attributes["rotation"] == null ? 0 : Convert.ToInt32(attributes["rotation"]);
            var alignment = ParseAlignment(attributes["align"] == null ? String.Empty : attributes["align"].ToString());

            if (positionX == 0 && alignment == Element.ALIGN_RIGHT) {
                positionX = pdfDocument.Right - pdfDocument.RightMargin;
            }
            if (positionX == 0 && alignment == Element.ALIGN_CENTER) {
                positionX = (pdfDocument.Right - pdfDocument.Left) / 2;
            }

            var textFont = GetFontWithStyle(baseFontAndSize, attributes);

            ColumnText.ShowTextAligned(_pageEventHandler.Header, alignment, new Phrase(text, textFont), positionX, positionY, rotation);
        }

        private static Font GetFontWithStyle(BaseFontAndSize baseFontAndSize, INullValueDictionary<string, string> attributes) {
            var style = attributes[FontStyleAttribute];
            int fontStyle = ParseFontStyle(string.IsNullOrWhiteSpace(style) ? string.Empty : style);
            return new Font(baseFontAndSize.Font, baseFontAndSize.Size, fontStyle);
        }

        private BaseFontAndSize GetBaseFontAndSize(INullValueDictionary<string, string> attributes) {
            var baseFont = DefaultFont;
            var fontFamily = attributes["font"] == null ? null : attributes["font"].ToString();
            int size = Convert.ToInt32(attributes["size"]);
            if (size <= 0) {
                size = 10;
            }
            if (!string.IsNullOrEmpty(fontFamily)) {
                var encoding = string.IsNullOrEmpty(attributes["encoding"]) ? BaseFont.CP1252 : attributes["encoding"].ToString();

                bool embedded = string.IsNullOrEmpty(attributes["embedded"]) || Convert.ToBoolean(attributes["embedded"]);

                baseFont = BaseFont.CreateFont(fontFamily, encoding, embedded);
            }
            if (baseFont == null) {
                baseFont = BaseFont.CreateFont("Helvetica", "Cp1250", true);
            }
            return new BaseFontAndSize {
                Font = baseFont,
                Size = size
            };
        }

        void ProcessStartElementDateTime(INullValueDictionary<string, string> attributes) {
            var fnt = CreateFont(attributes);
            var format = attributes["format"] == null ? null : attributes["format"].ToString();
            string dateTimeNow = DateTime.Now.ToString(!string.IsNullOrEmpty(format) ? format : "d/M/yyyy HH:mm");

            Chunk chunk = fnt != null ? new Chunk(dateTimeNow, fnt) : new Chunk(dateTimeNow);

            if (_isHeaderTag) {
                WriteTextToHeader(attributes, dateTimeNow);
                return;
            }
            if (_isFooterTag) {
                WriteTextToFooter(attributes, dateTimeNow);
                return;
            }
            CurrentChunk = chunk;
        }

        public override void StartElement(string uri, string lname, string name, INullValueDictionary<string, string> attrs) {
            var node = name.ToLower(CultureInfo.CurrentCulture);
            if (_isHeaderTag || _isFooterTag) {
                ProcessHeaderFooterContent(node, attrs);
                return;
            }

            switch (node) {
                case NodeBarcode:
                    ProcessStartElementBarcode(attrs);
                    break;
                case NodeBarcodeEan:
                    ProcessStartElementBarcodeEan(attrs);
                    break;
                case NodeBarcodeSupp:
                    ProcessStartElementBarcodeSupp(attrs);
                    break;
                case NodeHeader:
                case NodeFooter:
                    ProcessStartElementHeaderFooter(node, attrs);
                    break;
                case NodePageNo:
                case NodePageCount:
                    ProcessStartElementPageCount(attrs, node);
                    break;
                case NodeDateTime:
                    ProcessStartElementDateTime(attrs);
                    break;
                default:
                    _startWithBarcode = false;
                    base.StartElement(uri, lname, name, attrs);
                    break;
            }
        }

        void ProcessHeaderFooterContent(string node, INullValueDictionary<string, string> attributes) {
            switch (node) {
                case NodeFooterHeaderText:
                    ProcessStartElementFooterHeaderText(attributes);
                    break;
                case NodeImage:
                    ProcessStartElementHeaderFooterImage(attributes);
                    break;
                case NodePageCount:
                case NodePageNo:
                    ProcessStartElementPageCount(attributes, node);
                    break;
                case NodeDateTime:
                    ProcessStartElementDateTime(attributes);
                    break;
                default:
                    throw new ArgumentException("not supported nod in header/footer");
            }
        }

        void ProcessStartElementHeaderFooterImage(INullValueDictionary<string, string> attributes) {
            var imageUrl = attributes["url"];
            if (string.IsNullOrEmpty(imageUrl)) {
                return;
            }
            var imageWidth = attributes["width"] == null ? 0 : Convert.ToSingle(attributes["width"]);
            var imageHeight = attributes["height"] == null ? 0 : Convert.ToSingle(attributes["height"]);

            var image = ITextImage.GetInstance(imageUrl);
            if (imageWidth > 0) {
                image.ScaleAbsoluteWidth(imageWidth);
            }

            if (imageHeight > 0) {
                image.ScaleAbsoluteHeight(imageHeight);
            }

            var posX = attributes["x"] == null ? 0 : Convert.ToSingle(attributes["x"]);
            var posY = attributes["y"] == null ? 0 : Convert.ToSingle(attributes["y"]);

            image.SetAbsolutePosition(posX, posY);

            if (_isHeaderTag) {
                _pageEventHandler.Header.AddImage(image);
            }
            else if (_isFooterTag) {
                _pageEventHandler.Footer.AddImage(image);
            }
        }

        void ProcessStartElementFooterHeaderText(INullValueDictionary<string, string> attributes) {
            _footerHeaderTextAttr.Clear();
            _footerHeaderTextAttr = attributes;
            _isFooterHeaderTextTag = true;
        }

        private void ProcessStartElementHeaderFooter(string node, INullValueDictionary<string, string> attributes) {
            string show = attributes["show"] == null ? String.Empty : attributes["show"].ToString();
            if (node == NodeHeader) {
                _pageEventHandler.HeaderDisplayArt = ParseHeaderFooterDisplayArt(show);
                _isHeaderTag = true;
                _pageEventHandler.HeaderAttr = attributes;
            }
            else {
                _pageEventHandler.FooterDisplayArt = ParseHeaderFooterDisplayArt(show);
                _isFooterTag = true;
                _pageEventHandler.FooterAttr = attributes;
            }
        }

        public enum HeaderFooterDisplayArt {
            Undefined = 0,
            Even = 1,
            Odd = 2
        }

        static HeaderFooterDisplayArt ParseHeaderFooterDisplayArt(string art) {
            return
                art.ToLower(CultureInfo.CurrentCulture) == "even" ? HeaderFooterDisplayArt.Even :
                art.ToLower(CultureInfo.CurrentCulture) == "odd" ? HeaderFooterDisplayArt.Odd : HeaderFooterDisplayArt.Undefined;
        }

        private void PrepareAttribute(INullValueDictionary<string, string> attributes) {
            if (attributes.ContainsKey("codetype")) {
                _codeType = attributes["codetype"].ToString();
            }

            if (attributes.ContainsKey("height")) {
                _height = Convert.ToInt32(attributes["height"]);
            }

            if (attributes.ContainsKey("width")) {
                _width = Convert.ToInt32(attributes["width"]);
            }

            //font
            if (attributes.ContainsKey("fontfile")) {
                bool embedded = false;
                if (attributes.ContainsKey("embedded")) {
                    embedded = true;
                }

                string encoding = BaseFont.IDENTITY_H;
                if (attributes.ContainsKey("encoding")) {
                    encoding = attributes["encoding"].ToString();
                }

                var fontFile = attributes["fontfile"].ToString();
                if (!string.IsNullOrEmpty(fontFile)) {
                    fontFile = Environment.ExpandEnvironmentVariables(fontFile);
                }

                if (!string.IsNullOrEmpty(fontFile) && !System.IO.File.Exists(fontFile)) {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Given font file {0} does not exist", PlugInParameter.FontFile), fontFile);
                }

                _font = BaseFont.CreateFont(fontFile, encoding, embedded);
            }

            string hexNumber;
            int intValue;
            if (attributes.ContainsKey("barcolor")) {
                hexNumber = attributes["barcolor"].ToString();
                if (hexNumber.IndexOf('#') != -1) {
                    hexNumber = hexNumber.Replace("#", string.Empty);
                }
                if (hexNumber.Length == 6) {
                    intValue = Int32.Parse(hexNumber, System.Globalization.NumberStyles.AllowHexSpecifier);
                    _barColor = new BaseColor(intValue);
                }
            }

            if (attributes.ContainsKey("bartext")) {
                hexNumber = attributes["bartext"].ToString();
                if (hexNumber.IndexOf('#') != -1) {
                    hexNumber = hexNumber.Replace("#", string.Empty);
                }
                if (hexNumber.Length == 6) {
                    intValue = Int32.Parse(hexNumber, System.Globalization.NumberStyles.AllowHexSpecifier);
                    _barText = new BaseColor(intValue);
                }
            }
        }
        private const string FontStyleAttribute = "style";

        private class BaseFontAndSize {
            public BaseFont Font { get; set; }
            public int Size { get; set; }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("* should be ignored by fxcop *", "1.0")]
        enum BarcodeType {
            BarcodeUndefined = 0,
            Barcode39 = 1,
            Barcode128 = 2,
            BarcodeEan = 3,
            BarcodeEansupp = 4,
            BarcodeInter25 = 5,
            BarcodePostnet = 6,
            BarcodePdf417 = 7,
            BarcodeDatamatrix = 8,
            BarcodeCodebar = 9
        }
        private const string NodeBarcode = "barcode";

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ean")]
        private const string NodeBarcodeEan = "ean";

        private const string NodeBarcodeSupp = "supp";
        private const string NodeHeader = "header";
        private const string NodeFooter = "footer";
        private const string NodePageNo = "pageno";
        private const string NodePageCount = "pagecount";
        private const string NodeDateTime = "datetime";
        private const string NodeFooterHeaderText = "text";
        private const string NodeImage = "image";

        private static readonly IList<int> _supportedBarcodeTypes = new List<int> {
            BarcodeEan.EAN8, BarcodeEan.EAN13,
            BarcodeEan.UPCA, BarcodeEan.UPCE
        };

        private static readonly IList<int> _supportedSupplementTypes = new List<int> {
            BarcodeEan.SUPP2, BarcodeEan.SUPP5
        };
    }
}
