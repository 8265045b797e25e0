/*
 * EmployeeDB: the Employee table and the stored procedures that CoreService.EmployeeDL calls.
 * @xml is an EmployeeDO as XMLSerialization writes it.
 */
CREATE DATABASE EmployeeDB
GO
USE EmployeeDB
GO

CREATE TABLE Employee
(
    EmpID int IDENTITY(1,1) PRIMARY KEY,
    EmpFirstName varchar(50) NOT NULL,
    EmpLastName varchar(50) NOT NULL,
    Country varchar(50) NOT NULL
)
GO

CREATE PROCEDURE GetEmployee @EmpID int
AS
    SELECT EmpID, EmpFirstName, EmpLastName, Country FROM Employee WHERE EmpID = @EmpID
GO

CREATE PROCEDURE GetEmployees
AS
    SELECT EmpID, EmpFirstName, EmpLastName, Country FROM Employee
GO

CREATE PROCEDURE InsertEmployee @xml varchar(1000), @EmpID int OUTPUT
AS
    DECLARE @doc xml = CAST(@xml AS xml)
    INSERT INTO Employee (EmpFirstName, EmpLastName, Country)
    VALUES (@doc.value('(/EmployeeDO/EmpFirstName)[1]', 'varchar(50)'),
            @doc.value('(/EmployeeDO/EmpLastName)[1]', 'varchar(50)'),
            @doc.value('(/EmployeeDO/Country)[1]', 'varchar(50)'))
    SET @EmpID = SCOPE_IDENTITY()
GO

CREATE PROCEDURE UpdateEmployee @xml varchar(1000)
AS
    DECLARE @doc xml = CAST(@xml AS xml)
    UPDATE Employee
    SET EmpFirstName = @doc.value('(/EmployeeDO/EmpFirstName)[1]', 'varchar(50)'),
        EmpLastName = @doc.value('(/EmployeeDO/EmpLastName)[1]', 'varchar(50)'),
        Country = @doc.value('(/EmployeeDO/Country)[1]', 'varchar(50)')
    WHERE EmpID = @doc.value('(/EmployeeDO/EmpID)[1]', 'int')
GO

CREATE PROCEDURE DeleteEmployee @EmpID int
AS
    DELETE FROM Employee WHERE EmpID = @EmpID
GO
