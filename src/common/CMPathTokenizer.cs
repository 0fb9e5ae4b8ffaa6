using System;
using SupportClass = cogmobconv.SupportClass;

namespace com.prirevia.mobile.common{


/**
* A class to tokenize a path into individual components.  Assumes a native path
* that provides for file:// and no weird stuff like mounts or devices.
*/
public class CMPathTokenizer
{
	/**
	* Allow backslash-quote escaping of path separators.
	*/
	public const int FLAG_BACKSLASH_QUOTE = 1;

	/**
	* Internal flags
	*/

	private int m_flags;

	/**
	* The path to tokenize.
	*/
	private String m_path;

	/**
	* The index of the next character into the path.
	*/
	private int m_nextPartIndex;

	/**
	* The next part.
	*/
	private String m_part;

	/**
	* Specify a new path to tokenize.  Ready for use when this returns.
	*/
    public virtual String Path
    {
		set
		{
			m_path = value;
			m_part = null;
			m_nextPartIndex = 0;
		}
		
	}

	/**
	* Compute the next path part, using the parsing rules defined by the flags.
	* Generates a new string for each time.  If there are no more paths, return
	* null.
	*/
    public virtual String NextPathPart
    {
        get
        {
            bool foundSep;

            if (m_path == null)
            {
                return null;
            }

            int pathLength = m_path.Length;
            if (m_nextPartIndex >= pathLength)
            {
                return null;
            }

            // Buffer sized to the rest of the path, the most one part can hold.
            char[] tempPart = new char[pathLength - m_nextPartIndex];
            foundSep = false;
            int c = m_nextPartIndex;
            int tempLength = 0;

            while (!foundSep && c < pathLength)
            {
                char octet = System.Convert.ToChar(m_path[c]);

                // Without the quote flag a backslash is just a separator, like '/'.
                if (octet == '\\' && (m_flags & FLAG_BACKSLASH_QUOTE) == 0)
                {
                    octet = '/';
                }


                switch (octet)
                {

                    case '/':
                        // The separator stays at the end of the part, e.g. "a/b" yields "a/" then
                        // "b".
                        tempPart[tempLength] = octet;
                        ++tempLength;
                        ++c;
                        foundSep = true;
                        break;

                    case '\\':
                        // An escaped character is copied without its backslash; a trailing lone
                        // backslash is dropped.
                        if (c + 1 < pathLength)
                        {
                            ++c;
                            octet = System.Convert.ToChar(m_path[c]);
                            tempPart[tempLength] = octet;
                            ++tempLength;
                        }
                        ++c;
                        break;

                    default:
                        tempPart[tempLength] = octet;
                        ++tempLength;
                        ++c;
                        break;
                }
            }

            // Happens only for a path ending in a lone backslash escape; ends tokenizing.
            if (tempLength == 0)
            {
                return null;
            }

            m_part = new String(tempPart, 0, tempLength);
            m_nextPartIndex = c;
            return m_part;
        }
		
	}
    /**
    * Construct a tokenizer with the specified flags.
    */
    public CMPathTokenizer(int flags)
    {
        m_flags = flags;

        m_path = null;
        m_part = null;
        m_nextPartIndex = 0;
    }

    /**
    * Construct a tokenizer with the specified flags and path, ready for use.
    */
    public CMPathTokenizer(int flags, String path)
    {
        m_flags = flags;

        Path = path;


    }
}
}
