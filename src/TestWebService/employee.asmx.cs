/*
 * Exposes employee operations as ASMX web methods, each of which creates a fresh EmployeeDL, packs
 * its loose parameters into an EmployeeDO where one is needed, and returns the EmployeeDL result
 * unchanged. The class holds no fields, so no state is shared between calls and they can be made
 * in any order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.Services;
using CoreService;

namespace TestWebService
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class employee : System.Web.Services.WebService
    {
        /// <summary>
        /// A single EmpID still yields a list, whose contents come entirely from
        /// EmployeeDL.GetEmployee.
        /// </summary>
        [WebMethod]
        public List<EmployeeDO> GetEmployee(int EmpID)
        {
            try
            {
                EmployeeDL objEmp = new EmployeeDL();
                return objEmp.GetEmployee(EmpID);
            }
            catch
            {
                // A bare throw rethrows with the original stack trace, so callers see exactly what
                // EmployeeDL threw; every method below repeats this pattern.
                throw;
            }
        }
        [WebMethod]
        public List<EmployeeDO> GetEmployees()
        {
            try
            {
                EmployeeDL objEmp = new EmployeeDL();
                return objEmp.GetEmployees();
            }
            catch
            {
                throw;
            }
        }
        [WebMethod]
        public int InsertEmployee(string EmpFirstName, string EmpLastName, string Country)
        {
            try
            {
                // This three-argument constructor takes no EmpID, unlike the four-argument one
                // used by UpdateEmployee and GetEmployeeXML.
                EmployeeDO objEmpDO = new EmployeeDO(EmpFirstName, EmpLastName, Country);

                EmployeeDL objEmpDL = new EmployeeDL();
                return objEmpDL.InsertEmployee(objEmpDO);
            }
            catch
            {
                throw;
            }
        }
        [WebMethod]
        public int UpdateEmployee(int EmpID, string EmpFirstName, string EmpLastName, string Country)
        {
            try
            {
                EmployeeDO objEmpDO = new EmployeeDO(EmpID, EmpFirstName, EmpLastName, Country);

                EmployeeDL objEmpDL = new EmployeeDL();
                return objEmpDL.UpdateEmployee(objEmpDO);
            }
            catch
            {
                throw;
            }
        }
        [WebMethod]
        public string GetEmployeeXML(int EmpID, string EmpFirstName, string EmpLastName, string Country)
        {
            try
            {
                // The EmployeeDO is built the same way as in UpdateEmployee, but it goes to
                // GetEmployeeXML, which returns a string.
                EmployeeDO objEmpDO = new EmployeeDO(EmpID, EmpFirstName, EmpLastName, Country);
                EmployeeDL objEmpDL = new EmployeeDL();
                return objEmpDL.GetEmployeeXML(objEmpDO);
            }
            catch
            {
                throw;
            }
        }
        [WebMethod]
        public int DeleteEmployee(int EmpID)
        {
            try
            {
                EmployeeDL objEmpDL = new EmployeeDL();
                // The int result is passed straight through from EmployeeDL.DeleteEmployee without
                // any check here.
                return objEmpDL.DeleteEmployee(EmpID);
            }
            catch
            {
                throw;
            }
        }
    }
}
