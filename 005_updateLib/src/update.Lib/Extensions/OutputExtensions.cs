/*
 * Makes the file name in an output's Content-Disposition header match its content type. It returns
 * quietly when the content type, header, file name or mapped extension is missing.
 */
namespace update.Lib.Extensions
{
	using System.IO;
	using System.Net.Mime;

	using Contracts.Export;

	public static class OutputExtensions
	{
		public static void UpdateContentDispositionFileNameExtension(this IOutput output)
		{
			string outputContentType = output.ContentType;
			if (string.IsNullOrEmpty(outputContentType))
			{
				return;
			}

			string val;
			if (!output.Headers.TryGetValue(@"Content-Disposition", out val))
			{
				return;
			}

			ContentDisposition cd = MimeTools.DecodeContentDisposition(val);
			if (string.IsNullOrEmpty(cd.FileName))
			{
				return;
			}

			string extension = MimeTypes.GetExtension(outputContentType);
			if (string.IsNullOrEmpty(extension))
			{
				return;
			}
			// If the content type maps to the extension pdf, a file name report.xml becomes
			// report.pdf.
			cd.FileName = Path.ChangeExtension(cd.FileName, extension);

			output.Headers[@"Content-Disposition"] = MimeTools.EncodeContentDisposition(cd.DispositionType, cd.FileName);
		}
	}
}
