/*
 * Holds string key-value pairs in a Hashtable that is filled by reading a properties stream. load
 * hands the stream to parseServerProperties, which decodes it as UTF-8 one character at a time,
 * undoes backslash escapes and cuts the text into lines. parseLine then splits each line at its
 * first '=' and stores the pair, so a later duplicate key replaces an earlier one. getProperty and
 * getHashtable both read that same table.
 */
using System;
using System.IO;
using System.Text;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;
using SupportClass = cogmobconv.SupportClass;

namespace com.prirevia.mobile.core{
public class ServerProperties{
    private static readonly System.Type CLASS = typeof(ServerProperties);
    private System.Collections.Hashtable hashtable;
	public ServerProperties() {
		// The default table is synchronized; the other constructor keeps whatever table it is
		// given, and load writes into that table.
		hashtable = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
	}
	
	public ServerProperties(System.Collections.Hashtable hashtable) {
		this.hashtable = hashtable;
	}
	
	public virtual System.String getProperty(System.String key) {
		// A null key returns null here, as does a key that was never loaded.
		if(key == null)
		    return null;
		return (string)hashtable[key];
	}
	
	public virtual void  load(System.IO.Stream inStream) {
		
		parseServerProperties(inStream);
	}
	
	/// <summary> A very simple parser for the server properties file.  Reads the file line by
	/// line, and looks for "KEY=VALUE" pairs.  Value is the rest of the line following
	/// the first '=' character, after spaces, until the end of the line.
	/// </summary>
	/// <param name="stream">the stream holding the properties file</param>
	private void  parseServerProperties(System.IO.Stream stream) {
		System.IO.StreamReader in_Renamed;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        int charValue;
        System.String s;
		try {
            in_Renamed = new System.IO.StreamReader(stream, System.Text.Encoding.GetEncoding("UTF-8"));
        } catch (System.IO.IOException e) {
            System.String msg = "failed to read ServerProperties file";

            if (VM.wouldLog(CLASS,LogLevel.ERROR)) {
				VM.log(CLASS,LogLevel.ERROR,msg, e);
			}

            throw new CMException(CMErrors.UNSUPPORTED_ENCODING, new System.String[]{"UTF-8"}, msg, e);
		}

		// An IOException while reading stops parsing without an error, and the pairs already
		// stored are kept.
		try {
			while ((charValue = in_Renamed.Read()) >= 0) {
                char thisChar = SupportClass.CharacterHelperClass.ConvertToChar(charValue);
				switch (thisChar) {
					
					// A raw CR or LF ends a line, so CRLF yields an empty line between them that
					// is skipped; only lines whose very first character is '#' count as comments.
					case '\n': 
                    case '\r':
						s = sb.ToString();
						if (s.Length > 0 && !s.StartsWith("#")) {
							parseLine(s);
						}
                        sb.Length = 0;
						break;
					
					case '\\':
                        // An escape consumes one more character; a backslash at the very end of
                        // the stream is kept as a literal backslash.
                        int newCharValue = in_Renamed.Read();
                        if (newCharValue == -1) {
                            sb.Append('\\');
                            break;
                        }

						switch (SupportClass.CharacterHelperClass.ConvertToChar(newCharValue)) {
							case 'n':
								sb.Append('\n');
								break;
							
							case 's': 
                                // allows space to be part of the value of the property.
								sb.Append(' ');
								break;
							
							case 'u':
								char[] num = new char[4];
								for (int i = 0; i < 4; ++i) {
                                    newCharValue = in_Renamed.Read();
                                    if (newCharValue == -1) {
										if (VM.wouldLog(CLASS,LogLevel.WARN)) {
											VM.log(CLASS,LogLevel.WARN,"prematurely terminated \\u sequence");
										}
                                        break;
									}
                                    num[i] = SupportClass.CharacterHelperClass.ConvertToChar(newCharValue);
								}
								try {
                                    int uc = System.Convert.ToInt32(new System.String(num), 16);
									if (uc != 0) {
										sb.Append((char) uc);
									}
								} catch (System.FormatException e) {
									if (VM.wouldLog(CLASS,LogLevel.WARN)) {
										VM.log(CLASS,LogLevel.WARN,"invalid \\u sequence: " + new System.String(num), e);
									}
								}
								break;
							
							default:
                                char v = SupportClass.CharacterHelperClass.ConvertToChar(newCharValue);
								sb.Append(v); // unknown escape, keep the escaped character
								break;
						}
						break;
					
					default: 
						sb.Append(thisChar);
						break;
				}
			}

			// The final line is parsed even when the stream does not end with a line break.
			s = sb.ToString();
			if (s.Length > 0 && !s.StartsWith("#")) {
				parseLine(s);
			}
		} catch (System.IO.IOException e) {
			// ignore
		}

		try {
			in_Renamed.Close();
		} catch (System.IO.IOException e) {
			if (VM.wouldLog(CLASS,LogLevel.WARN)) {
				VM.log(CLASS,LogLevel.WARN,"failed to close property file", e);
			}
		}
	}
	
	private void  parseLine(System.String line) {
        System.String key, value;
        int indexVal = line.IndexOf('=');
		// A line with no '=' becomes a key with an empty value.
		if (indexVal == - 1) {
			key = line;
			value = "";
		} else {
			// The key is everything before the first '=', trimmed; the value starts after the
			// spaces that follow '=' and keeps any trailing spaces, so "name = a b " stores "name"
			// with value "a b ".
			key = line.Substring(0, (System.Math.Min(indexVal, line.Length))).Trim();
            for (indexVal++; indexVal < line.Length; indexVal++) {
                if (line[indexVal] != ' ') {
                    break;
                }
            }
            value = line.Substring(indexVal);
		}
		hashtable[key] = value;
	}

    public System.Collections.Hashtable getHashtable() {
        return hashtable;
    }
}
}
