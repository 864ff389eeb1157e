/*
 * Holds four sample values in private fields, set at construction and exposed through public
 * read/write properties, plus a method that always returns false. It has no save or load code of
 * its own.
 */
using System;

namespace TestprogClassSerializers
{
    public class TestClassNoSerializers
    {
        #region Constructors

        public TestClassNoSerializers()
        {
            // Just uses auto object initialiser
        }
        #endregion

        #region Fields
        private string _name = "Name value for TestClassNoSerializers instance";
        private Int16 _id = 1007;
        /// <summary>
        /// A low word of 150075 with scale 2 and a positive sign gives 1500.75.
        /// </summary>
        private Decimal amount = new Decimal(150075, 0, 0, false, 2);
        private DateTime _asOfDate = DateTime.Now;
        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public Int16 Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public Decimal Amount
        {
            get { return amount; }
            set { amount = value; }
        }
        public DateTime AsOfDate
        {
            get { return _asOfDate; }
            set { _asOfDate = value; }
        }
        #endregion

        #region Methods
        public bool DoSomething()
        {
            return false;
        }
        #endregion
    }
}
