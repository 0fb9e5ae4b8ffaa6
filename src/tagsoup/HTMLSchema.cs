/*
 * The constructor works in three passes. First it registers each element type with its content
 * model, its membership bits and its flags. Then it names the parent type that the parser's
 * rectify opens, link by link, around an element no open element can hold. Last it adds a default
 * input attribute and the entity names with their code points. An element type must be registered
 * before parent or attribute names it, because both look it up by name.
 */
namespace com.prirevia.mobile.tagsoup
{
	/// <summary>
	/// The HTML elements a server page uses, with what each may contain and what is opened
	/// around it, and the common character entities.
	/// </summary>
	public class HTMLSchema : Schema
	{
		/// <summary>
		/// FLOW covers the block, block-inline, inline and M_NOLINK groups plus text. TEXT drops
		/// the two block groups, and INLINE is the inline and M_NOLINK pair, used below mostly as a
		/// membership mask.
		/// </summary>
		private static readonly int FLOW = HTMLModels_Fields.M_BLOCK | HTMLModels_Fields.M_BLOCKINLINE | HTMLModels_Fields.M_INLINE | HTMLModels_Fields.M_NOLINK | M_PCDATA;
		private static readonly int TEXT = HTMLModels_Fields.M_INLINE | HTMLModels_Fields.M_NOLINK | M_PCDATA;
		private static readonly int INLINE = HTMLModels_Fields.M_INLINE | HTMLModels_Fields.M_NOLINK;

		public HTMLSchema()
		{
			URI = "http://www.w3.org/1999/xhtml";
			// The angle brackets keep these two pseudo-types apart from scanned tags, because a
			// scanned tag name always starts with a letter.
			elementType("<root>", M_ROOT, M_EMPTY, 0);
			elementType("<pcdata>", M_EMPTY, M_PCDATA, 0);
			elementType("html", HTMLModels_Fields.M_HTML, M_ROOT, 0);
			elementType("head", HTMLModels_Fields.M_HEAD, HTMLModels_Fields.M_HTML, 0);
			elementType("body", FLOW, HTMLModels_Fields.M_HTML | HTMLModels_Fields.M_BODY, 0);
			string[] head = {"title", "meta", "link", "base", "style"};
			// Index 0 is title and 4 is style, so both hold text while meta, link and base are
			// empty. Title joins only M_HEAD, the other four also join INLINE, and only style gets
			// F_CDATA, so its content is read raw.
			for (int i = 0; i < head.Length; i++)
				elementType(head[i], i == 0 || i == 4 ? M_PCDATA : M_EMPTY, HTMLModels_Fields.M_HEAD | (i == 0 ? 0 : INLINE), i == 4 ? F_CDATA : 0);
			// With M_ANY being -1, this sets every membership bit except M_ROOT's sign bit.
			elementType("script", M_PCDATA, M_ANY & ~M_ROOT, F_CDATA);
			string[] blocks = {"div", "form", "center", "blockquote", "fieldset", "noscript", "iframe", "address", "dl", "dd", "dt"};
			for (int i = 0; i < blocks.Length; i++)
				elementType(blocks[i], FLOW, HTMLModels_Fields.M_BLOCK | HTMLModels_Fields.M_FORM, 0);
			string[] paragraphs = {"p", "h1", "h2", "h3", "h4", "h5", "h6", "pre", "legend", "caption"};
			for (int i = 0; i < paragraphs.Length; i++)
				elementType(paragraphs[i], TEXT, HTMLModels_Fields.M_BLOCK | HTMLModels_Fields.M_BLOCKINLINE, 0);
			string[] inlines = {"span", "b", "i", "u", "s", "font", "strong", "em", "small", "big", "label", "nobr", "code", "tt", "sub", "sup", "button", "abbr", "cite"};
			for (int i = 0; i < inlines.Length; i++)
				elementType(inlines[i], TEXT, INLINE, 0);
			string[] empties = {"br", "img", "input", "hr", "area", "param", "col", "wbr"};
			for (int i = 0; i < empties.Length; i++)
				elementType(empties[i], M_EMPTY, INLINE | HTMLModels_Fields.M_BLOCK, 0);
			elementType("a", HTMLModels_Fields.M_NOLINK | M_PCDATA, HTMLModels_Fields.M_INLINE, 0);
			elementType("textarea", M_PCDATA, INLINE, 0);
			elementType("select", HTMLModels_Fields.M_OPTIONS | HTMLModels_Fields.M_OPTION, INLINE, 0);
			elementType("optgroup", HTMLModels_Fields.M_OPTION, HTMLModels_Fields.M_OPTIONS, 0);
			elementType("option", M_PCDATA, HTMLModels_Fields.M_OPTION, 0);
			elementType("ul", HTMLModels_Fields.M_LI, HTMLModels_Fields.M_BLOCK, 0);
			elementType("ol", HTMLModels_Fields.M_LI, HTMLModels_Fields.M_BLOCK, 0);
			elementType("li", FLOW, HTMLModels_Fields.M_LI, 0);
			elementType("table", HTMLModels_Fields.M_TABLE | HTMLModels_Fields.M_FORM, HTMLModels_Fields.M_BLOCK, 0);
			elementType("tbody", HTMLModels_Fields.M_TR | HTMLModels_Fields.M_FORM, HTMLModels_Fields.M_TABLE, 0);
			elementType("thead", HTMLModels_Fields.M_TR | HTMLModels_Fields.M_FORM, HTMLModels_Fields.M_TABLE, 0);
			elementType("tfoot", HTMLModels_Fields.M_TR | HTMLModels_Fields.M_FORM, HTMLModels_Fields.M_TABLE, 0);
			elementType("tr", HTMLModels_Fields.M_CELL | HTMLModels_Fields.M_FORM, HTMLModels_Fields.M_TR, 0);
			elementType("td", FLOW, HTMLModels_Fields.M_CELL, 0);
			elementType("th", FLOW, HTMLModels_Fields.M_CELL, 0);

			// Parents chain, so a td met with only the root open gets tr, tbody, table, body and
			// html opened around it, outermost first.
			parent("head", "html");
			parent("body", "html");
			for (int i = 0; i < head.Length; i++)
				parent(head[i], "head");
			// Script's parent is html, not head.
			parent("script", "html");
			parent("<pcdata>", "body");
			string[][] groups = {blocks, paragraphs, inlines, empties, new string[]{"a", "textarea", "select", "ul", "ol", "table"}};
			for (int g = 0; g < groups.Length; g++)
				for (int i = 0; i < groups[g].Length; i++)
					parent(groups[g][i], "body");
			parent("optgroup", "select");
			parent("option", "select");
			// Only ul is named, so a stray li opens a ul and never an ol.
			parent("li", "ul");
			parent("tbody", "table");
			parent("thead", "table");
			parent("tfoot", "table");
			parent("tr", "tbody");
			parent("td", "tr");
			parent("th", "tr");
			attribute("input", "type", "CDATA", "text");

			// Names and values are parallel arrays: names[i] maps to values[i], so amp gives 38
			// and euro gives 8364. Both arrays must keep the same length and order.
			string[] names = {"quot", "amp", "apos", "lt", "gt", "nbsp", "copy", "reg", "trade", "laquo", "raquo", "middot", "bull", "hellip", "ndash", "mdash", "lsquo", "rsquo", "ldquo", "rdquo", "euro"};
			int[] values = {34, 38, 39, 60, 62, 160, 169, 174, 8482, 171, 187, 183, 8226, 8230, 8211, 8212, 8216, 8217, 8220, 8221, 8364};
			for (int i = 0; i < names.Length; i++)
				entity(names[i], values[i]);
		}
	}
}
