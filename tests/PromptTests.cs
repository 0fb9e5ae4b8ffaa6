/*
 * Tests prompt parsing, checking of answers and the answer XML sent back. The XML fixture holds a
 * list box with South preselected, a required numeric text box, a numeric range text box and two
 * date boxes, only the second of which has a last date and is a range. Each test parses a fresh
 * copy through the program's own XmlParser and picks prompts by name. Rejections surface as
 * CMException codes: 1400 for a date out of bounds, 1401 for text in a numeric box, 1403 for a
 * reversed range, 1404 for a missing answer and 1405 for a value outside the options.
 */
using System;
using com.prirevia.mobile.common;
using com.prirevia.mobile.prompts;
using com.prirevia.mobile.xml;
using Xunit;

namespace com.prirevia.mobile.tests
{
    public class PromptTests
    {
        private const string XML =
            "<prompts label=\"Sales\" storeid=\"s1\"><conversationID>c1</conversationID><hasNextPage>false</hasNextPage>" +
            "<PListBox><name>region</name><required>true</required>" +
            "<options><useValue>N</useValue><displayValue>North</displayValue></options>" +
            "<options><useValue>S</useValue><displayValue>South</displayValue></options>" +
            "<selections><options><useValue>S</useValue><displayValue>South</displayValue></options></selections></PListBox>" +
            "<PTextBox><name>qty</name><required>true</required><numericOnly>true</numericOnly></PTextBox>" +
            "<PTextBox><name>span</name><range>true</range><numericOnly>true</numericOnly></PTextBox>" +
            "<PDateTimeBox><name>from</name><valueType>DATE</valueType><firstDate>2020-01-01</firstDate></PDateTimeBox>" +
            "<PDateTimeBox><name>until</name><valueType>DATE</valueType><range>true</range>" +
            "<firstDate>2020-01-01</firstDate><lastDate>2020-12-31</lastDate></PDateTimeBox>" +
            "</prompts>";

        /// <summary>Parses the prompts with the program's own XML parser, as the server layer does.</summary>
        private static Prompts Parse()
        {
            // The parser type is looked up by name in the assembly of Prompts and created with
            // nonPublic set to true, so a non-public constructor is reachable.
            Type parserType = typeof(Prompts).Assembly.GetType("com.prirevia.mobile.winmo.core.XmlParser");
            return Prompts.create(null, XML, (IXMLParser)Activator.CreateInstance(parserType, true));
        }

        private static Prompt Item(Prompts prompts, string name)
        {
            foreach (Prompt p in prompts.listPromptItems())
                if (p.Name == name)
                    return p;
            // An unknown name throws instead of returning null, so a misspelt prompt name fails at
            // once.
            throw new ArgumentException(name);
        }

        private static int ErrorOf(Action action)
        {
            // xUnit's Throws requires the exact CMException type, not a subclass, and hands back
            // the thrown exception so its code can be compared.
            return Assert.Throws<CMException>(action).ErrorCode;
        }

        [Fact]
        public void ListBoxAcceptsOnlyItsOptions()
        {
            Prompt region = Item(Parse(), "region");
            // The list box matches display values: "North" passes, while "West", which is in no
            // option, fails with 1405.
            Assert.True(region.isAcceptable(new string[] { "North" }));
            Assert.Equal(1405, ErrorOf(() => region.isAcceptable(new string[] { "West" })));
        }

        [Fact]
        public void RequiredPromptWithoutAnswerIsRejected()
        {
            Prompts prompts = Parse();
            Assert.Equal(1404, ErrorOf(() => Item(prompts, "qty").isAcceptable("")));
            // Both an empty string and an array holding a single null count as no answer for a
            // required prompt.
            Assert.Equal(1404, ErrorOf(() => Item(prompts, "region").isAcceptable(new string[1])));
        }

        [Fact]
        public void NumericTextBoxRejectsText()
        {
            Assert.Equal(1401, ErrorOf(() => Item(Parse(), "qty").isAcceptable("many")));
        }

        [Fact]
        public void TextRangeIsSentInAscendingOrder()
        {
            string answers = Item(Parse(), "span").toPromptAnswers(new string[] { "9", "10" });
            Assert.Contains("<start><inclusive>true</inclusive><useValue>9</useValue></start><end><inclusive>true</inclusive><useValue>10</useValue></end>", answers);
            // Sorting is numeric: compared as strings "10" would come before "9", yet 9 is still
            // sent as the start when the values arrive reversed. createPRangeValue escapes "&" as
            // "&amp;" inside the XML.
            answers = Item(Parse(), "span").toPromptAnswers(new string[] { "10", "9" });
            Assert.Contains("<start><inclusive>true</inclusive><useValue>9</useValue></start>", answers);
            Assert.Contains("<useValue>R&amp;D</useValue></start>", Prompt.createPRangeValue("R&D", "Sales", true));
        }

        [Fact]
        public void DatePromptWithoutLastDateAcceptsLaterDates()
        {
            Prompt from = Item(Parse(), "from");
            // With only a first date, 2031 passes and 2019, before 2020-01-01, fails with 1400.
            Assert.True(from.isAcceptable(new DateTime(2031, 5, 1)));
            Assert.Equal(1400, ErrorOf(() => from.isAcceptable(new DateTime(2019, 5, 1))));
        }

        [Fact]
        public void DatePromptWithLastDateRejectsLaterDates()
        {
            Prompt until = Item(Parse(), "until");
            // Noon on the last date still passes, while the next day, 2021-01-01, fails with 1400.
            Assert.True(until.isAcceptable(new DateTime[] { new DateTime(2020, 2, 1), new DateTime(2020, 12, 31, 12, 0, 0) }));
            Assert.Equal(1400, ErrorOf(() => until.isAcceptable(new DateTime[] { new DateTime(2020, 2, 1), new DateTime(2021, 1, 1) })));
        }

        [Fact]
        public void ATimeTypedAsTextIsReadAsATimeOfDay()
        {
            // A TIME box reads "13:05" into a DateTime on the first day of year 1, keeping only
            // the time of day.
            Assert.Equal(new DateTime(1, 1, 1, 13, 5, 0), new PDateTimeBox(PDateTimeBox.TIME).createAcceptableValueFromString("13:05"));
        }

        [Fact]
        public void DateRangeEndingBeforeItStartsIsRejected()
        {
            Prompt until = Item(Parse(), "until");
            // The dates lie inside the allowed span, but the end comes before the start, which
            // gives 1403 rather than 1400.
            Assert.Equal(1403, ErrorOf(() => until.isAcceptable(new DateTime[] { new DateTime(2020, 3, 1), new DateTime(2020, 2, 1) })));
        }

        [Fact]
        public void UnviewedListBoxAnswersWithItsDefaultSelection()
        {
            Prompts prompts = Parse();
            Prompt region = Item(prompts, "region");
            // The preselection in the selections element becomes the default: DefaultValue shows
            // the display value "South", while the answer carries the use value "S".
            Assert.Equal("South", region.DefaultValue);
            Assert.True(region.isAcceptable(region.DefaultsKeys));
            Assert.Contains("<useValue>S</useValue>", region.toPromptAnswers(region.DefaultsKeys));
        }

        [Fact]
        public void AnswersCarryTheConversationAndUseValues()
        {
            Prompts prompts = Parse();
            prompts.setValue("region", new string[] { "North" });
            prompts.setValue("qty", "12");
            prompts.setValue("from", new DateTime(2024, 5, 1));
            // Conversation wraps the set values into promptAnswers XML with the conversation id of
            // the parse. Each value is sent by its use value, and the date goes in ISO form
            // without a zone.
            string answers = new Conversation(prompts).asPromptAnswers();
            Assert.StartsWith("<promptAnswers", answers);
            Assert.Contains("<conversationID>c1</conversationID>", answers);
            Assert.Contains("<name>region</name><values><item><SimplePValue><inclusive>true</inclusive><useValue>N</useValue></SimplePValue></item></values></promptValues>", answers);
            Assert.Contains("<name>qty</name><values><item><SimplePValue><inclusive>true</inclusive><useValue>12</useValue>", answers);
            Assert.Contains("<useValue>2024-05-01T00:00:00</useValue>", answers);
            Assert.EndsWith("</promptAnswers>", answers);
        }

        [Fact]
        public void ProcessorReportsEveryRejectedControl()
        {
            Prompts prompts = Parse();
            // Of the factory's answers only "twelve" in the numeric box is invalid, so the
            // processor returns RESULT_VALIDATIONEXCEPTION with a single result coded 1401.
            PromptsProcessor processor = new PromptsProcessor(prompts, new Answers());
            Assert.Equal(IPromptPrompter_Fields.RESULT_VALIDATIONEXCEPTION, processor.processPrompts());
            Assert.Single(processor.ValidationResults);
            Assert.Equal(1401, processor.ValidationResults[0].ErrorCode);
        }

        /// <summary>Answers every prompt as a user would, with a word in the numeric text box.</summary>
        private class Answers : Prompts.IValuableFactory
        {
            public Prompts.IValuable create(Prompt item)
            {
                // The default branch answers "until", with a start before its end and both dates
                // inside 2020.
                switch (item.Name)
                {
                    case "region": return new Answer(new string[] { "South" });
                    case "qty": return new Answer("twelve");
                    case "span": return new Answer(new string[] { "1", "2" });
                    case "from": return new Answer(new DateTime(2024, 5, 1));
                    default: return new Answer(new DateTime[] { new DateTime(2020, 2, 1), new DateTime(2020, 3, 1) });
                }
            }
        }

        /// <summary>
        /// A fixed answer that always claims to have been viewed and ignores reported problems;
        /// value_Renamed hands back the value given to the constructor.
        /// </summary>
        private class Answer : Prompts.IValuable
        {
            private readonly object value;
            public Answer(object value) { this.value = value; }
            public object value_Renamed() { return value; }
            public void setViewed() { }
            public bool isViewed() { return true; }
            public void reportProblem(string message) { }
        }
    }
}
