/*
 * Turns HTML-like text into plain text. stripHtml first removes quoted event-handler attributes
 * through stripJavaScript and stripJSCmd, and returns early when hasHTMLTag finds no known tag
 * name. Otherwise it walks the text split on '<', '>', '/' and '-->' with a set of flags: markup
 * of known tags is dropped, the content of remove-content tags and comments is skipped, and
 * anything that does not parse as a known tag is written back as text. Tag names are classified by
 * getHTMLTagType against a static table it fills on first use, and isValidTag and hasHTMLTag use
 * the same lookup.
 */
using System;
using System.Collections;
using System.Text;

namespace com.prirevia.mobile.common
{
	public class CMHtmlHelper
	{
		/// <summary>
		/// Maps a tag name to an HTMLTAGTYPE_* value; it stays null until the first getHTMLTagType
		/// call builds it, and is shared by every caller after that.
		/// </summary>
		static Hashtable supportedHTMLTags = null;
		/// <summary>
		/// Return values of getHTMLTagType; NOTAG (-1) means the name has no entry, and the other
		/// three pick how stripHtml treats the tag.
		/// </summary>
		public const int HTMLTAGTYPE_NOTAG = -1;
		public const int HTMLTAGTYPE_REGULAR = 0;
		public const int HTMLTAGTYPE_REMOVECONTENT = 1;
		public const int HTMLTAGTYPE_COMMENT = 2;

		/// <summary>
		/// Returns the type stored for tagName, or HTMLTAGTYPE_NOTAG when it has none. Keys are
		/// compared case-sensitively, so callers in this file trim and lowercase the name and cut
		/// it at the first space before asking; for example, ' DIV class=x' is looked up as 'div'.
		/// </summary>
		public static int getHTMLTagType(string tagName)
		{
			if (supportedHTMLTags == null)
			{
				// Synchronized wrapper around the table; every entry below is added through put
				// when the table is a CMLinkedHashtable and through the indexer otherwise.
				supportedHTMLTags = Hashtable.Synchronized(new Hashtable());
				// '!--' is the only COMMENT key. stripHtml enters its comment state only when a
				// tag's first word is exactly '!--', so '<!-- note -->' qualifies, while
				// '<!--note-->' gives the name '!--note', which has no entry.
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put("!--", HTMLTAGTYPE_COMMENT);
				else
					supportedHTMLTags["!--"] = HTMLTAGTYPE_COMMENT;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "a", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "a" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "abbr", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "abbr" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "acronym", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "acronym" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "address", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "address" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "applet", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "applet" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "area", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "area" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "b", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "b" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "base", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "base" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "basefont", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "basefont" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "bdo", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "bdo" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "big", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "big" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "blockquote", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "blockquote" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "body", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "body" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "br", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "br" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "button", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "button" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "caption", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "caption" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "cdata", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "cdata" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "center", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "center" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "cite", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "cite" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "code", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "code" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "col", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "col" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "colgroup", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "colgroup" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "dd", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "dd" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "del", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "del" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "dfn", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "dfn" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "dir", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "dir" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "div", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "div" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "dl", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "dl" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "DOCTYPE", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "DOCTYPE" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "dt", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "dt" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "em", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "em" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "fieldset", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "fieldset" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "font", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "font" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "form", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "form" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "h1", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "h1" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "h2", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "h2" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "h3", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "h3" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "h4", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "h4" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "h5", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "h5" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "h6", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "h6" ] = HTMLTAGTYPE_REGULAR;
				// REMOVECONTENT tags (head, noscript, script, style) drop their text as well
				// as the markup. Everything up to the matching closing tag is skipped.
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "head", HTMLTAGTYPE_REMOVECONTENT );
				else
					supportedHTMLTags[ "head" ] = HTMLTAGTYPE_REMOVECONTENT;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "hr", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "hr" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "html", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "html" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "i", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "i" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "iframe", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "iframe" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "img", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "img" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "input", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "input" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "ins", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "ins" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "isindex", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "isindex" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "kbd", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "kbd" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "label", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "label" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "legend", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "legend" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "li", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "li" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "link", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "link" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "map", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "map" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "menu", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "menu" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "meta", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "meta" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "mzscheme", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "mzscheme" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "noframes", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "noframes" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "noscript", HTMLTAGTYPE_REMOVECONTENT );
				else
					supportedHTMLTags[ "noscript" ] = HTMLTAGTYPE_REMOVECONTENT;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "object", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "object" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "ol", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "ol" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "optgroup", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "optgroup" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "option", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "option" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "p", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "p" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "param", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "param" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "pcdata", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "pcdata" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "pre", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "pre" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "q", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "q" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "s", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "s" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "samp", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "samp" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "script", HTMLTAGTYPE_REMOVECONTENT );
				else
					supportedHTMLTags[ "script" ] = HTMLTAGTYPE_REMOVECONTENT;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "select", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "select" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "small", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "small" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "span", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "span" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "strike", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "strike" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "strong", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "strong" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "style", HTMLTAGTYPE_REMOVECONTENT );
				else
					supportedHTMLTags[ "style" ] = HTMLTAGTYPE_REMOVECONTENT;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "sub", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "sub" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "sup", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "sup" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "table", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "table" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "tbody", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "tbody" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "td", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "td" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "textarea", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "textarea" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "tfoot", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "tfoot" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "th", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "th" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "thead", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "thead" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "title", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "title" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "tr", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "tr" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "tt", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "tt" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "u", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "u" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "ul", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "ul" ] = HTMLTAGTYPE_REGULAR;
				if(supportedHTMLTags is CMLinkedHashtable)
					((CMLinkedHashtable)supportedHTMLTags).put( "var", HTMLTAGTYPE_REGULAR );
				else
					supportedHTMLTags[ "var" ] = HTMLTAGTYPE_REGULAR;
			}
			// A miss yields null from the Hashtable indexer, which is mapped to NOTAG; a hit is
			// unboxed back to int.
			object o = supportedHTMLTags[tagName];
			if( o != null )
				return(int)o;
			else
				return HTMLTAGTYPE_NOTAG;
		}

		/// <summary>
		/// Event-handler attribute names removed by stripJavaScript, one pass per name in this
		/// order; matching is done on a lowercased copy of the text, so 'onClick' is found too.
		/// </summary>
		static string[] supportJSCmd = {"onclick", "ondblclick", "onkeydown", "onkeypress", "onkeyup", "onmousedown", "onmousemove", "onmouseout", "onmouseover", "onmouseup"};

		/// <summary>
		/// Returns null for null input, and returns the JavaScript-stripped text unchanged when it
		/// has no '&lt;' or no token whose first word is a known tag. Otherwise, for example,
		/// '&lt;b&gt;Hi&lt;/b&gt; there' comes out as 'Hi there': both b tags are dropped, and text
		/// outside tags is appended as it arrives.
		/// </summary>
		public static string stripHtml(string str)
		{
			if (str == null)
				return str;
			// Event attributes are removed before any tag parsing, so their quoted values never
			// reach the tokenizer, and both early returns below still give the stripped text.
			str = stripJavaScript(str);
			if (str.IndexOf("<") == -1)
				return str;
			// hasHTMLTag needs at least one known tag name, so text such as '3 < 5' is returned
			// here without being tokenized.
			if (!hasHTMLTag(str))
				return str;
			// Parser state carried across tokens. bStartHTMLTag means a '<' was just seen and the
			// next text token is a tag name. bInHTMLTag means the parser is inside a recognised
			// tag until its '>'. bInRemoveTagBlock suppresses text after a remove-content tag
			// opens, and bInCommentBlock ignores '>' until '-->'.
			bool bStartHTMLTag = false;
			bool bInHTMLTag = false;
			bool bInRemoveTagBlock = false;
			// bEndTag records a '/' seen since the last tag closed. bSelfEndTag marks a '/' inside
			// a tag that is followed by a known name or by '>', as in '</script>' or '<br/>'.
			bool bEndTag = false;
			bool bSelfEndTag = false;
			bool bInCommentBlock = false;
			StringBuilder sb = new StringBuilder();
			string[] separators = {"-->", "<", ">", "/"};
			// The loop relies on each separator arriving as a token of its own, which it compares
			// against; null entries are skipped.
			string[] strSplits = CMStringHelper.split(str, separators, false, true);
			// Type of the most recent tag name; the '>' branch reads it to decide whether a
			// closing tag ends a remove-content block.
			int nTagType=-1;
			string strSplit = null;
			for (int i = 0; i < strSplits.Length; i++)
			{
				strSplit = strSplits[i];
				if (strSplit == null)
					continue;
				if (strSplit.Equals("<"))
				{
					// Two '<' in a row: the previous '<' did not start a tag, so it is kept as
					// text before the new tag starts.
					if (bStartHTMLTag)
					{
						sb.Append(strSplits[i-1]);
						bStartHTMLTag = false;
					}
					// A '<' inside a tag or comment starts no new tag and is itself dropped.
					if (!bInHTMLTag && !bInCommentBlock)
					{
						bStartHTMLTag = true;
					}
					continue;
				}
				else if (strSplit.Equals(">"))
				{
					// Inside a comment every '>' is ignored; only '-->' ends it.
					if (!bInCommentBlock)
					{
						if (bInHTMLTag)
						{
							bInHTMLTag = false;
							// The block ends only when this tag's own name is a remove-content
							// type. Inside '<script>', a '</b>' keeps the skipping going, while
							// '</script>' or '</style>' stops it.
							if (bSelfEndTag)
							{
								if (bInRemoveTagBlock)
								{
									if (nTagType == HTMLTAGTYPE_REMOVECONTENT)
										bInRemoveTagBlock = false;
								}
								bSelfEndTag = false;
							}
							bEndTag = false;
						}
						else
						{
							// A '>' outside any tag is text. If it follows a bare '<' (the '<>'
							// case), that '<' is written first, since the '<' branch dropped it.
							if (i > 0 && strSplits[i-1][0] == '<')
								sb.Append(strSplits[i-1]);
							sb.Append(">");
						}
						bStartHTMLTag = false;
					}
					continue;
				}
				else if (strSplit.Equals("-->"))
				{
					// A "-->" ends an open comment tag, also inside a removed block. Any other
					// "-->" is dropped inside a removed block and written out as text elsewhere.
					if (bInHTMLTag && bInCommentBlock == true)
					{
						bInHTMLTag = false;
						bInCommentBlock = false;
						bEndTag = false;
						bStartHTMLTag = false;
					}
					else if (!bInRemoveTagBlock)
					{
						sb.Append("-->");
						bStartHTMLTag = false;
					}
					continue;
				}
				else if (strSplit.Equals("/"))
				{
					// Any '/' sets bEndTag, including one in plain text. Outside a tag, remove
					// block and comment, the '/' is written out as text.
					bEndTag = true;
					if (bStartHTMLTag || bInHTMLTag)
					{
						// The i+1 bound stops a trailing '/' from indexing past the end; the next
						// token must be a known tag or '>' for the tag to count as closing.
						if (i+1<strSplits.Length && (isValidTag(strSplits[i+1]) || strSplits[i+1].Equals(">")))
							bSelfEndTag = true;
					}
					else if (!bInRemoveTagBlock && !bInCommentBlock)
						sb.Append("/");
					continue;
				}
				// This text token directly follows '<', so it is read as a tag name: trimmed,
				// lowercased and cut at the first space, the same way as in isValidTag.
				if (bStartHTMLTag)
				{
					string strTag = strSplit.Trim().ToLower();
					int nIndex = strTag.IndexOf(' ');
					if( nIndex >= 0 )
						strTag = strTag.Substring(0, nIndex);
					nTagType = getHTMLTagType(strTag);
					// Only regular names are downgraded here. A known regular name followed
					// directly by another '<' token is treated as unknown, so '<b<i>' yields '<b':
					// the b becomes text and the i tag is dropped.
					if( nTagType == HTMLTAGTYPE_REGULAR && i < strSplits.Length-1 && strSplits[i+1][0] == '<' )
						nTagType = HTMLTAGTYPE_NOTAG;
					switch (nTagType)
					{
						case HTMLTAGTYPE_REGULAR:
							bInHTMLTag = true;
							break;
						case HTMLTAGTYPE_REMOVECONTENT :
							bInHTMLTag = true;
							bInRemoveTagBlock = true;
							break;
						case HTMLTAGTYPE_COMMENT :
							bInHTMLTag = true;
							bInCommentBlock = true;
							break;
						// For an unknown name, rebuild the text that the '<' and '/' branches
						// swallowed. If the previous token starts with '<' or '>' it is reused,
						// otherwise a plain '<' is written. Then '/' follows if bEndTag is set,
						// and then the token unchanged. So '<b> 3 < 5' gives ' 3 < 5', and '</x'
						// is rebuilt from '<', '/' and 'x'.
						case HTMLTAGTYPE_NOTAG :
							if (i > 0)
							{
								if (strSplits[i-1][0] == '>' || strSplits[i-1][0] == '<')
									sb.Append(strSplits[i-1]);
								else
									sb.Append("<");
							}
							else
								sb.Append("<");
							if (bEndTag)
								sb.Append("/");
							sb.Append(strSplit);
							break;
					}
					// bStartHTMLTag lasts for one name token only. Ordinary text is appended only
					// outside tags and remove blocks, so attribute text and script bodies are
					// dropped.
					bStartHTMLTag = false;
				}
				else if (!bInHTMLTag && !bInRemoveTagBlock)
					sb.Append(strSplit);
			}
			// Input ending in '<' leaves a tag started but unnamed; the last token, that '<', is
			// written so it is not lost.
			if (bStartHTMLTag)
				sb.Append(strSplit);
			return sb.ToString();
		}
		/// <summary>
		/// True when the first word of tag, trimmed and lowercased, has any entry in the table.
		/// stripHtml uses it to decide whether a '/' inside a tag makes the tag closing.
		/// </summary>
		private static bool isValidTag(string tag)
		{
			string strTag = tag.Trim().ToLower();
			int nIndex = strTag.IndexOf(' ');
			if( nIndex >= 0 )
				strTag = strTag.Substring(0, nIndex);
			int nTagType = getHTMLTagType(strTag);
			return (nTagType != CMHtmlHelper.HTMLTAGTYPE_NOTAG);
		}

		/// <summary>
		/// Runs stripJSCmd once per name in supportJSCmd. Each call removes the first occurrence of
		/// that name and, after removing a quoted value, recurses on the remaining text.
		/// </summary>
		private static string stripJavaScript(string str)
		{
			for( int i=0;i<supportJSCmd.Length; i++)
				str = stripJSCmd(str, supportJSCmd[i]);
			return str;
		}

		/// <summary>
		/// Finds the first occurrence of jsCmd in a lowercased copy, so the match ignores case and
		/// may lie in plain text as well as in a tag. str1 is the text before the name and str2 the
		/// text after it.
		/// </summary>
		private static string stripJSCmd(string str, string jsCmd)
		{
			string strTemp = str.ToLower();
			int nStartJSIndex = strTemp.IndexOf(jsCmd);
			if (nStartJSIndex != -1)
			{
				string str1 = str.Substring(0, nStartJSIndex);
				string str2 = str.Substring(nStartJSIndex + jsCmd.Length, str.Length - (nStartJSIndex + jsCmd.Length));
				// Splitting the tail on double quotes is how the value is located. With fewer than
				// three pieces there is no pair of quotes, and str is returned unchanged, name
				// included.
				string[] nTemp = CMStringHelper.split(str2, '\"', false);
				if (nTemp.Length > 2)
				{
					int i = 0;
					int j = 0;
					// Pieces are counted until two of them count. A piece of length one or less
					// counts, as does one whose next-to-last character is not a backslash. j
					// becomes the index just past the second counted piece.
					for (int k = 0; k<nTemp.Length; k++)
					{
						string tempStr = nTemp[k];
						if (tempStr.Length <= 1)
							i++;
						else if (tempStr[tempStr.Length-2] != '\\')
							i++;
						if (i == 2)
						{
							j = k + 1;
							break;
						}
					}
					// When two pieces were counted, the pieces before j are dropped, the rest are
					// rejoined with a quote character between them, and the same name is searched
					// again in what remains.
					if (i == 2)
					{
						str2 = "";
						for (int k = j; k<nTemp.Length; k++)
						{
							str2 += nTemp[k];
							if (k<nTemp.Length - 1)
								str2 += "\"";
						}
						str2 = stripJSCmd(str2, jsCmd);
					}
					// When fewer than two pieces counted, str2 still holds the whole tail, so only
					// the name itself is removed.
					str = str1+str2;
				}
			}
			return str;
		}

		/// <summary>
		/// Splits on '&lt;' and '&gt;' and returns true at the first token whose first word is any
		/// table key. Every token is tested, inside brackets or not, so 'see &lt; b' counts because
		/// ' b' names a regular tag. A string with no known name returns false.
		/// </summary>
		public static bool hasHTMLTag(string str)
		{
			string[] separators = {"<", ">"};
			string[] strSplits = CMStringHelper.split(str, separators, false, true);
			string strSplit = null;
			for (int i = 0; i < strSplits.Length; i++)
			{
				strSplit = strSplits[i];
				string strTag = strSplit.Trim().ToLower();
				int nIndex = strTag.IndexOf(' ');
				if( nIndex >= 0 )
					strTag = strTag.Substring(0, nIndex);
				int nTagType = getHTMLTagType(strTag);
				switch (nTagType)
				{
					case HTMLTAGTYPE_REGULAR:
						return true;
					case HTMLTAGTYPE_REMOVECONTENT :
						return true;
					case HTMLTAGTYPE_COMMENT :
						return true;
					default :
						break;
				}
			}
			return false;
		}
	}
}
