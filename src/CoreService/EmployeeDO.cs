/*
 * Holds one employee's id, names and country as plain read/write properties. The data layer fills
 * it from reader columns, and XmlSerializer turns it into the XML that insert and update send.
 */
using System;

namespace CoreService
{
    [Serializable]
    public class EmployeeDO
    {
        #region "Variables"

        // Employee code
        private int _empID;

        // Employee First Name
        private string _empFirstName;

        // Employee Last Name
        private string _empLastName;

        // Employee Country
        private string _country;

        #endregion

        #region "Constructors"

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, so this one must stay for
        /// serialization to work.
        /// </summary>
        public EmployeeDO()
        {
        }

        public EmployeeDO(int EmpID, string EmpFirstName, string EmpLastName, string Country)
        {
            _empID = EmpID;
            _empFirstName = EmpFirstName;
            _empLastName = EmpLastName;
            _country = Country;
        }

        /// <summary>
        /// Leaves EmpID at its default of 0.
        /// </summary>
        public EmployeeDO(string EmpFirstName, string EmpLastName, string Country)
        {
            _empFirstName = EmpFirstName;
            _empLastName = EmpLastName;
            _country = Country;
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Each public read/write property becomes an element in the serialized XML.
        /// </summary>
        public int EmpID
        {
            get { return _empID; }
            set { _empID = value; }
        }

        public string EmpFirstName
        {
            get { return _empFirstName; }
            set { _empFirstName = value; }
        }

        public string EmpLastName
        {
            get { return _empLastName; }
            set { _empLastName = value; }
        }

        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }

        #endregion
    }
}
