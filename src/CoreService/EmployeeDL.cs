/*
 * Maps EmployeeDO objects to and from stored procedures through one SQLDAO per instance. That DAO
 * is built from a connection string read once into a static field and shared by all instances.
 * Each database method keeps the same order: Initialize names the procedure on a fresh command,
 * AddParam attaches values, then one execute call runs it. Reads walk the DAO's SqlReader into a
 * list, while writes first serialize the EmployeeDO to an XML string and pass it as a single
 * parameter. The command, SqlParam and SqlReader all live on the shared DAO, so calls on one
 * instance must not overlap.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Configuration;
using System.Xml.Serialization;
using System.Xml;

namespace CoreService
{
    public class EmployeeDL
    {
        #region "Private Variables"

        private SQLDAO _sqlDAO = null;

        /// <summary>
        /// Static, so only the first constructor to run reads the setting, and every later instance
        /// reuses it.
        /// </summary>
        static string strCon = null;    // connection string

        #endregion

        #region "Constructors"

        public EmployeeDL() // constructor
        {
            if (strCon == null)
            {
                // reads the connection string from the application config
                strCon = ConfigurationSettings.AppSettings["DBCON"];
            }
            _sqlDAO = new SQLDAO(strCon);   // creats the SQL Object  
 
        } // constructor ends

        #endregion

        #region "Public Methods"

        /**
        * GetEmployee() is a method to call database operation to fetch specific
        * employee from database. it takes employee code as an input.
        */
        public List<EmployeeDO> GetEmployee(int EmpID)
        {
            // Created before the read but added only if a row comes back, so an unknown id yields
            // an empty list rather than null.
            EmployeeDO EmpDO = new EmployeeDO();

            List<EmployeeDO> EmpDOCollection = new List<EmployeeDO>();

            _sqlDAO.Initialize("GetEmployee");

            //add input parameter
            _sqlDAO.SqlParam = _sqlDAO.AddParam("@EmpID", EmpID, DbType.Int32, 4, ParameterDirection.Input);

            _sqlDAO.Select(ref _sqlDAO.SqlReader);

            // Only the first row is used. Columns are taken by position (id, first name, last
            // name, country) and cast directly, so the procedure must return them in that order
            // and without NULLs.
            if (_sqlDAO.SqlReader.Read() == true)
            {
                EmpDO.EmpID = (int)_sqlDAO.SqlReader[0];
                EmpDO.EmpFirstName = (string)_sqlDAO.SqlReader[1];
                EmpDO.EmpLastName = (string)_sqlDAO.SqlReader[2];
                EmpDO.Country = (string)_sqlDAO.SqlReader[3];
                EmpDOCollection.Add(EmpDO);
            }
            // Closing the reader also closes the connection, because Select opened it with
            // CommandBehavior.CloseConnection.
            _sqlDAO.SqlReader.Close();

            return EmpDOCollection;
        } // Method  GetEmployee() Ends

        /*
         * GetEmployees() is a method to call database operation to fetch all
         * employees from database
         */
        public List<EmployeeDO> GetEmployees()
        {
            EmployeeDO EmpDO = null;

            List<EmployeeDO> EmpDOCollection = new List<EmployeeDO>();

            _sqlDAO.Initialize("GetEmployees");

            _sqlDAO.Select(ref _sqlDAO.SqlReader);


            // Builds one new EmployeeDO per row from the same column positions as GetEmployee;
            // with no rows the list stays empty.
            while (_sqlDAO.SqlReader.Read() == true)
            {
                EmpDO = new EmployeeDO();
                EmpDO.EmpID = (int)_sqlDAO.SqlReader[0];
                EmpDO.EmpFirstName = (string)_sqlDAO.SqlReader[1];
                EmpDO.EmpLastName = (string)_sqlDAO.SqlReader[2];
                EmpDO.Country = (string)_sqlDAO.SqlReader[3];
                EmpDOCollection.Add(EmpDO);
            }
            _sqlDAO.SqlReader.Close();
            return EmpDOCollection;
        } // Method  GetEmployees() Ends

        public int InsertEmployee(EmployeeDO objEmpDO)
        {
            try
            {
                string strXmlContent = null;

                XmlDocument xmlDoc = XMLSerialization.FillXmlDocFromObject<EmployeeDO>(objEmpDO);                

                strXmlContent = xmlDoc.InnerXml;

                _sqlDAO.Initialize("InsertEmployee");

                // AddParam trims the XML and sends it as a VarChar parameter of size 1000.
                _sqlDAO.SqlParam = _sqlDAO.AddParam("@xml", strXmlContent, DbType.String, 1000, ParameterDirection.Input);

                // This must be the last AddParam, because each call overwrites SqlParam. After
                // Insert runs, SqlParam.Value holds the id the procedure writes back, and the
                // method returns that id rather than the row count.
                _sqlDAO.SqlParam = _sqlDAO.AddParam("@EmpID", objEmpDO.EmpID, DbType.Int32, 4, ParameterDirection.Output);
                _sqlDAO.Insert();
                return (int)_sqlDAO.SqlParam.Value;
            }
            catch
            {
                throw;
            } // Method  InsertEmployee() Ends 
        }

        public int UpdateEmployee(EmployeeDO objEmpDO)
        {
            try
            {
                string strXmlContent = null;

                XmlDocument xmlDoc = XMLSerialization.FillXmlDocFromObject<EmployeeDO>(objEmpDO);

                strXmlContent = xmlDoc.InnerXml;

                _sqlDAO.Initialize("UpdateEmployee");

                _sqlDAO.SqlParam = _sqlDAO.AddParam("@xml", strXmlContent, DbType.String, 1000, ParameterDirection.Input);

                // Returns the affected-row count from ExecuteNonQuery, not an id.
                return  _sqlDAO.Update();
               
            }
            catch
            {
                throw;
            } // Method  UpdateEmployee() Ends 
        }
            
        public string GetEmployeeXML(EmployeeDO objEmpDO)
        {
            try
            {
                // Produces the same XML string that insert and update send, without touching the
                // database.
                XmlDocument xmlDoc = XMLSerialization.FillXmlDocFromObject<EmployeeDO>(objEmpDO);

                return xmlDoc.InnerXml;

            }
            catch
            {
                throw;
            } // Method  GetEmployeeXML() Ends 
        }

        /*
         * DeleteEmployee() is a method to call database operation to delete 
         * a specific employee from the database.
         */
        public int DeleteEmployee(int EmpID)
        {
            try
            {
                _sqlDAO.Initialize("DeleteEmployee");

                _sqlDAO.SqlParam = _sqlDAO.AddParam("@EmpID", EmpID, DbType.Int32, 4, ParameterDirection.Input);

                return _sqlDAO.Delete();
            }
            catch
            {
                throw;
            } // Method  DeleteEmployee() Ends 
        } // Method DeleteEmployee() Ends

        #endregion
    }
}
