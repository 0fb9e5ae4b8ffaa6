/*
 * Walks the argument array left to right, passing each entry either to the built-in help and
 * verbosity flags or to an ICMCommandLineHost callback, and stores the chosen minimum severity
 * that MinSeverity exposes. Each handler returns how many entries it consumed. A positive count
 * moves the cursor on, zero stops with an error line and help, and a negative value stops
 * silently.
 */
using System;
namespace com.prirevia.mobile.common
{
	
	public class CMCommandLine
	{
		public virtual int MinSeverity
		{
			get
			{
				return m_minSeverity;
			}
			
		}
		private ICMCommandLineHost m_host;
		
		private int m_minSeverity;
		
		private void  InitBlock()
		{
			// The default of 3 matches "-v0". "-q" raises it to 4, and "-v1" to "-v3" lower it to
			// 2, 1 and 0.
			m_minSeverity = 3;
		}
		
		public CMCommandLine(ICMCommandLineHost host)
		{
			InitBlock();
			m_host = host;
		}
		
		public virtual bool parseArguments(System.Object context, System.String[] args)
		{
			if (args == null || args.Length == 0)
			{
				m_host.onCommandLineHelp(context);
				return false;
			}
			
			System.String[] theArgs = args;
			int i = 0;
			while (i < theArgs.Length)
			{
				System.String arg = theArgs[i];
				if (arg != null && !arg.Equals(""))
				{
					int nArgs;
					
					char firstChar = arg[0];
					if (firstChar == '-')
					{
						// It's command line flag
						System.String flag = arg.Substring(1).Trim();
						// A lone "-" is not treated as a flag and goes to the host as a parameter,
						// dash included.
						if (flag.Equals(""))
						{
							nArgs = m_host.onCommandLineParseParameter(context, arg);
						}
						else
						{
							System.String nextArg;
							if (i + 1 < theArgs.Length)
								nextArg = theArgs[i + 1];
							else
								nextArg = null;
							// Built-in flags are tried first and always return 1, so they never
							// consume nextArg; only when they return 0 does the host see the flag.
							// For {"-v2","file"}, "-v2" uses one entry and "file" then reaches
							// onCommandLineParseParameter.
							nArgs = parseStandardFlags(context, flag, nextArg);
							if (nArgs <= 0)
								nArgs = m_host.onCommandLineParseFlag(context, flag, nextArg);
						}
					}
					else
					{
						// It's a parameter
						nArgs = m_host.onCommandLineParseParameter(context, arg);
					}
					
					if (nArgs == 0)
					{
						System.Console.Error.WriteLine("failed to process argument: " + arg);
						m_host.onCommandLineHelp(context);
						return false;
					}
					if (nArgs < 0)
						return false;
					
					i += nArgs;
				}
				else
				{
					// Null and empty entries are skipped without calling any handler.
					i++;
				}
			}
			return true;
		}
		
		private int parseStandardFlags(System.Object context, System.String flag, System.String nextArg)
		{
			int nArgs = 0;
			// Help is shown, but 1 is returned, so parsing continues with the arguments that
			// follow.
			if (flag.Equals("h"))
			{
				m_host.onCommandLineHelp(context);
				nArgs = 1;
			}
			else if (flag.Equals("q"))
			{
				//quiet
				m_minSeverity = 4;
				nArgs = 1;
			}
			else if (flag.Equals("v0"))
			{
				//default verbosity
				m_minSeverity = 3;
				nArgs = 1;
			}
			else if (flag.Equals("v1"))
			{
				//low verbosity
				m_minSeverity = 2;
				nArgs = 1;
			}
			else if (flag.Equals("v2"))
			{
				//medium verbosity
				m_minSeverity = 1;
				nArgs = 1;
			}
			else if (flag.Equals("v3"))
			{
				//max verbosity
				m_minSeverity = 0;
				nArgs = 1;
			} 
			//ignore the "-d" case and let the client app itself decide what it want to do with it
			return nArgs;
		}
	}
}
