using System;
using System.Linq;
using Obnevio.RepositoryAccess;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Defines the encryption methods for PDF export.
    /// </summary>
    public enum PdfEncryption
    {
        /// <summary>
        /// RC4 40 Bit encryption
        /// </summary>
        RC4_40Bit = 0,
        /// <summary>
        /// RC4 128 Bit encryption
        /// </summary>
        RC4_128Bit = 1,
        /// <summary>
        /// AES 128 Bit encryption
        /// </summary>
        AES_128Bit = 2
    }

    /// <summary>
    /// Defines the export options for PDF export.
    /// </summary>
    [Flags]
    public enum PdfExportOptions
    {
        /// <summary>
        /// No additional options.
        /// </summary>
        None = 0,
        /// <summary>
        /// Generate Electronic Document File.
        /// </summary>
        IncludeElecDoc = 0x1,
        /// <summary>
        /// Generate Text PDF File.
        /// </summary>
        IncludeText = 0x2,
        /// <summary>
        /// If true, the PDF will prevent users from printing the document to a
        /// representation from which a faithful digital copy of the PDF content could be
        /// generated. When this is true, printing will be limited to a low-level
        /// representation of the appearance, possibly of degraded quality. (Uses
        /// encryption to modify the security permissions of the PDF.  Cannot be used
        /// with PDF/A conformance level AiUp.)
        /// </summary>
        RestrictDegradedPrinting = 0x4,
        /// <summary>
        /// If true, the PDF will prevent users from modifying the document's contents.
        /// (Uses encryption to modify the security permissions of the PDF.  Cannot be 
        /// used with PDF/A conformance level AiUp.)
        /// </summary>
        RestrictModifyContents = 0x8,
        /// <summary>
        /// If true, the PDF will prevent users from copying or otherwise extracting text
        /// and graphics from the document. (Uses encryption to modify the security 
        /// permissions of the PDF.  Cannot be used with PDF/A conformance level AiUp.)
        /// </summary>
        RestrictCopying = 0x10,
        /// <summary>
        /// If true, the PDF will prevent users from adding or modifying text annotations,
        /// fill in interactive form fields (including signature fields), and, if
        /// restrictModifyContents is also false, create or modify interactive form
        /// fields (including signature fields). (Uses encryption to modify the
        /// security permissions of the PDF.  Cannot be used with PDF/A conformance
        /// level AiUp.)
        /// </summary>
        RestrictModifyAnnotations = 0x20,
        /// <summary>
        /// If true, the PDF will prevent users from filling in existing interactive form
        /// fields (including signature fields), even if restrictModifyAnnotations is
        /// false. (Uses encryption to modify the security permissions of the PDF.  
        /// Cannot be used with PDF/A conformance level AiUp.)
        /// </summary>
        RestrictFillIn = 0x100,
        /// <summary>
        /// If true, the PDF will prevent visually impaired users from screen reading the
        /// text contents of the document, even if restrictCopying is false, and may
        /// indicate this to compliant readers. (Uses encryption to modify the security 
        /// permissions of the PDF.  Cannot be used with PDF/A conformance level AiUp.)
        /// </summary>
        RestrictScreenReaders = 0x200,
        /// <summary>
        /// If true, the PDF will prevent users from inserting, deleting, or rotating
        /// pages, creating document outline items (also known as bookmarks), or creating
        /// thumbnail images, even if restrictModifyContents is false. (Uses encryption to
        /// modify the security permissions of the PDF.  Cannot be used with PDF/A
        /// conformance level AiUp.)
        /// </summary>
        RestrictDocumentAssembly = 0x400,
        /// <summary>
        /// If true, the PDF will prevent users from printing the document to all
        /// representations.  When this is true, printing is limited any
        /// representation, even a low-level representation, based on
        /// restrictDegradedPrinting.  PDF/A conformance level ISO Standard 19005-2
        /// forces this to be true.  (Uses encryption to modify the security permissions
        /// of the PDF. Cannot be used with PDF/A conformance level AiUp.)
        /// </summary>
        RestrictPrinting = 0x800,
        /// <summary>
        /// Make the output compliant with the requested conformance.
        /// </summary>
        PdfAConformance = 0x1000,
        /// <summary>
        /// If true, create a small blank page to prevent iTextSharp Exception when all pages in exported PDF are empty .  
        /// This option is set to True by default.
        /// </summary>
        CreateBlankImageOnEmptyPdf = 0x2000,
        /// <summary>
        /// If true, render annotations as image on the rasterized PDF.  
        /// This option is set to False by default.
        /// </summary>
        RenderAnnotationsAsImage = 0x4000,
        /// <summary>Same as PdfAConformance.</summary>
        PdfA = PdfAConformance,
        /// <summary>Same as RenderAnnotationsAsImage.</summary>
        RenderAnnotations = RenderAnnotationsAsImage,
        /// <summary>Convert the document to PDF/A.</summary>
        PerformPdfAConversion = 0x8000,
        /// <summary>Leave the document information (title, author...) out.</summary>
        ExcludeDocInfo = 0x10000,
        /// <summary>Keep the page setup (size and orientation) of the pages.</summary>
        ExportPageSetup = 0x20000,
        /// <summary>Export pages rather than an attached PDF file.</summary>
        IgnoreObjPdf = 0x40000,
        /// <summary>Write a linearized (fast web view) PDF.</summary>
        LinearizeOutput = 0x80000,
        /// <summary>Embed the fonts the text uses.</summary>
        EmbedFonts = 0x100000
    }

    public enum PdfPageSize
    {
        /// <summary>
        /// Sizes in these comments are in inches unless marked mm, width by height.
        /// </summary>
        Letter = 0, // 8.5x11
        Legal = 1,  // 8.5x14
        Ledger = 2, // 11x17
        /// <summary>
        /// Ledger and Tabloid have the same dimensions; they differ only in orientation.
        /// </summary>
        Tabloid = 3, //11x17
        Halfletter = 4, // 8.5x5.5
        Folio = 5, //8.25x13
        Executive = 6, // 7.25x10.5
        Quarto = 7, // 215mmx275mm
        USStdFanfold = 8, //14.875x11
        SuperB = 9, // 13x19
        USGovtLetter = 10, // 8.0x10.5
        // The PaperKind is determined based on presets in PrinterSettings.PrinterResolutionKind
        A0 = 11, // 1993 ISO standard 
        A1 = 12,
        A2 = 13,
        A3 = 14,
        A4 = 15,
        A5 = 16,
        A6 = 17,
        A7 = 18,
        A8 = 19,
        A9 = 20,
        A10 = 21,
        B0 = 22,
        B1 = 23,
        B2 = 24,
        B3 = 25,
        B4 = 26,
        B5 = 27,
        B6 = 28,
        B7 = 29,
        B8 = 30,
        B9 = 31,
        /// <summary>
        /// B10 is the last value of the ISO series.
        /// </summary>
        B10 = 32, //32
        ArchA = 33, // 9x12
        ArchB = 34, // 12x18
        ArchC = 35, // 18x24
        ArchD = 36, // 24x36
        ArchE = 37, // 36x48
        /// <summary>
        /// ArchE1 has no size noted here.
        /// </summary>
        ArchE1 = 38,
        JisB4 = 39, //25.7x36.4
        JisB5 = 40, //18.2x25.7
        JisB6 = 41, // 12.8x18.2
        // The  PaperKind is determined based on presets in PrinterSettings.PrinterResolutionKind
        F4 = 42,
        /// <summary>
        /// Statement was added after F4, so numeric order does not follow the groupings.
        /// </summary>
        Statement = 43, // 5.5x8.5
    }
}
