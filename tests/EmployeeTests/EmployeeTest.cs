/*
 * Each test drives one employee web method against the in-memory TdsServer, which the static
 * constructor starts once for the class. Its rows and ID counter outlive each test, so a test
 * inserts its own employees and then checks only the IDs it got back. It never assumes an empty
 * table.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using CoreService;
using TestWebService;
using Xunit;

namespace EmployeeTests
{
    /*
     * Each web method of TestWebService.employee, with the SQL Server stand-in
     * started on the port that DBCON names.
     */
    public class EmployeeTest
    {
        #region "Variables"

        private readonly employee _service = new employee();

        #endregion

        #region "Constructors"

        static EmployeeTest()
        {
            string strSource = new SqlConnectionStringBuilder(ConfigurationManager.AppSettings["DBCON"]).DataSource;
            // Start opens the listener before it returns, so the first test can connect at once.
            new SqlServer.TdsServer().Start(int.Parse(strSource.Split(',')[1]));
        }

        #endregion

        #region "Tests"

        [Fact]
        public void InsertEmployee_ReturnsIdsThatGetEmployeeReadsBack()
        {
            // "José" has a non-ASCII letter, which tests the round trip of varchar values through
            // code page 1252.
            int intFirstID = _service.InsertEmployee("José", "Lee", "Spain");
            int intSecondID = _service.InsertEmployee("Bob", "Ray", "Peru");

            // The server hands out IDs from a counter that it raises on every insert, so two
            // inserts never get the same ID.
            Assert.NotEqual(intFirstID, intSecondID);
            AssertEmployee(_service.GetEmployee(intFirstID), intFirstID, "José", "Lee", "Spain");
            AssertEmployee(_service.GetEmployee(intSecondID), intSecondID, "Bob", "Ray", "Peru");
        }

        [Fact]
        public void GetEmployees_ListsEachEmployee()
        {
            int intFirstID = _service.InsertEmployee("Cy", "Fox", "Chad");
            int intSecondID = _service.InsertEmployee("Di", "Hu", "Fiji");

            List<EmployeeDO> employees = _service.GetEmployees();

            // The test uses Contains rather than a count, because rows left by other tests stay in
            // the shared server.
            Assert.Contains(employees, e => e.EmpID == intFirstID && e.EmpFirstName == "Cy" && e.Country == "Chad");
            Assert.Contains(employees, e => e.EmpID == intSecondID && e.EmpLastName == "Hu" && e.Country == "Fiji");
        }

        [Fact]
        public void UpdateEmployee_ChangesOnlyThatEmployee()
        {
            int intEmpID = _service.InsertEmployee("Eve", "Moss", "Mali");
            int intOtherID = _service.InsertEmployee("Gus", "Orr", "Oman");

            // The count is the rows-affected number that the server reports for the UPDATE.
            Assert.Equal(1, _service.UpdateEmployee(intEmpID, "Eva", "Ness", "Iran"));

            AssertEmployee(_service.GetEmployee(intEmpID), intEmpID, "Eva", "Ness", "Iran");
            AssertEmployee(_service.GetEmployee(intOtherID), intOtherID, "Gus", "Orr", "Oman");
        }

        [Fact]
        public void DeleteEmployee_RemovesThatEmployee()
        {
            int intEmpID = _service.InsertEmployee("Ida", "Poe", "Cuba");

            Assert.Equal(1, _service.DeleteEmployee(intEmpID));

            Assert.Empty(_service.GetEmployee(intEmpID));
        }

        [Fact]
        public void UnknownEmpID_FindsAndChangesNothing()
        {
            // -1 is never issued, since the server's IDs start at 1 and only grow.
            Assert.Empty(_service.GetEmployee(-1));
            Assert.Equal(0, _service.UpdateEmployee(-1, "Jo", "Roe", "Laos"));
            Assert.Equal(0, _service.DeleteEmployee(-1));
        }

        [Fact]
        public void GetEmployeeXML_HoldsEachField()
        {
            string strXml = _service.GetEmployeeXML(7, "Kai", "Sun", "Togo");

            Assert.Contains("<EmpID>7</EmpID>", strXml);
            Assert.Contains("<EmpFirstName>Kai</EmpFirstName>", strXml);
            Assert.Contains("<EmpLastName>Sun</EmpLastName>", strXml);
            Assert.Contains("<Country>Togo</Country>", strXml);
        }

        #endregion

        #region "Helpers"

        private static void AssertEmployee(List<EmployeeDO> employees, int intEmpID, string strFirstName, string strLastName, string strCountry)
        {
            // Assert.Single fails on both zero and several rows, so a lookup by ID must find
            // exactly one.
            EmployeeDO employee = Assert.Single(employees);
            Assert.Equal(intEmpID, employee.EmpID);
            Assert.Equal(strFirstName, employee.EmpFirstName);
            Assert.Equal(strLastName, employee.EmpLastName);
            Assert.Equal(strCountry, employee.Country);
        }

        #endregion
    }
}
