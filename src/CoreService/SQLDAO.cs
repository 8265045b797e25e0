using System;
using System.Data;
using System.Data.SqlClient;

namespace CoreService
{
    class SQLDAO
    {
        #region "Variables"

                                                                    // SQL Connection object
        private SqlConnection _con = null;
        
                                                                    // SQL Command Object
        private SqlCommand _command = null;

                                                                    // SQL Parameter Object
        public SqlParameter SqlParam = null;
       
                                                                    // SQL Reader Object
        public SqlDataReader SqlReader = null;

        #endregion

        #region"Constructors"
        /// <summary>
        /// Leaves the connection null, so executing a command from an instance built here fails at
        /// the connection state check.
        /// </summary>
        public SQLDAO()
        {
        }

        /// <summary>
        /// Only stores the connection string; each execute method opens the connection when it is
        /// needed.
        /// </summary>
        public SQLDAO(string strCon)
        {
            //sets the connection to the Sql Object that is used for all database operations
            _con = new SqlConnection();
            _con.ConnectionString = strCon;
        }
        #endregion

        #region"Methods"

        /// <summary>
        /// Creates a fresh command and drops any parameters added earlier. Call this before
        /// AddParam and before each execution. Timeout is 30 seconds.
        /// </summary>
        public void Initialize(string StoreProcName)
        {
            //sets the command object for SQL Operations
            _command = new SqlCommand();
            _command.CommandText = StoreProcName;
            _command.CommandType = CommandType.StoredProcedure;
            _command.CommandTimeout = 30;
        }

        /*AddParam()is a method to add parameters to the SqlParameter object
        * strName is the name of the field used for sql operation
        * objValue is the value that will be added to the field
        * enumDBtype is the data type of the field  that will be added to the database in SQL DbType format
        * intSize is the length of the database field
        * enumParamDirection is the direction of the parameter in SQL DbDirection format
        */
        public SqlParameter AddParam(string strName, object objValue, DbType enumDBType, int intSize, ParameterDirection enumParamDirection)
        {
            try
            {
                // Requires Initialize first, because the parameter is created from and added to
                // the current command.
                SqlParameter prm = _command.CreateParameter();

                //adds the name to Sql Object
                prm.ParameterName = strName;
                                    
                // Gets the type of the value of the parameter
                switch (enumDBType)
                {
                    case DbType.Boolean: prm.SqlDbType = SqlDbType.Bit;
                        break;
                    case DbType.Byte: prm.SqlDbType = SqlDbType.Binary;
                        break;
                    case DbType.Currency: prm.SqlDbType = SqlDbType.Money;
                        break;
                    case DbType.Date:
                    case DbType.DateTime:
                        prm.SqlDbType = SqlDbType.DateTime;

                        if (objValue != null)
                        {
                            // reset date to DBNull
                            DateTime TheDate = DateTime.Parse(objValue.ToString());
                            // A DateTime.MinValue date is sent as SQL NULL. The value must parse
                            // as a date in the current culture, or DateTime.Parse throws.
                            if (TheDate.Equals(DateTime.MinValue))
                                objValue = null;
                        }
                        break;
                    case DbType.Decimal: prm.SqlDbType = SqlDbType.Decimal;
                        break;
                    // Double values go out as SQL decimal, not float.
                    case DbType.Double: prm.SqlDbType = SqlDbType.Decimal;
                        break;
                    case DbType.Int16: prm.SqlDbType = SqlDbType.SmallInt;
                        break;
                    case DbType.Int32: prm.SqlDbType = SqlDbType.Int;
                        break;
                    case DbType.String:
                        prm.SqlDbType = SqlDbType.VarChar;
                        // Size caps the sent length; only strings and binaries get an explicit
                        // size.
                        prm.Size = intSize;
                        break;
                    case DbType.Binary:
                        prm.SqlDbType = SqlDbType.VarBinary;
                        prm.Size = intSize;
                        break;
                    case DbType.Object: prm.SqlDbType = SqlDbType.Image;
                        break;
                    // Other types leave SqlDbType unset, so the provider infers it from the
                    // assigned value.
                    default:
                        break;
                }

                if (objValue != null)
                {
                    // Strings are trimmed, so "  ab " is sent as "ab". A whitespace-only string
                    // becomes empty, not NULL.
                    if (enumDBType == DbType.String)
                        prm.Value = objValue.ToString().Trim();
                    else
                        prm.Value = objValue;   // adds the value to the Sql Parameter object
                }
                else
                {
                    // Null values, including MinValue dates cleared above, become DBNull, so the
                    // procedure receives SQL NULL.
                    prm.Value = DBNull.Value;
                }
                prm.Direction = enumParamDirection;     // sets the direction of the parameter                
                _command.Parameters.Add(prm);   // adds the parameter to the Command Object

                return prm;

            }
            catch (Exception)
            {
                throw;
            }
        }  // Method AddParam() Ends

        /**
        * Insert() is a method to handle Insert operation form application to database
        */
        public int Insert()
        {
            try
            {
                _command.Connection = _con;
                if (_con.State == ConnectionState.Closed)
                    _con.Open();
                // Returns rows affected as reported by the server, or -1 when the procedure turns
                // row counts off.
                return _command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (_command != null)
                {
                    // Each call opens and closes the connection. Output parameter values are
                    // filled in by now and stay readable on the returned SqlParameter.
                    _con.Close();
                }
            }

        } //  Method Insert() Ends

        /**
        * Update() is a method to handle Update operation form application to database
        */
        public int Update()
        {
            try
            {
                _command.Connection = _con;
                if (_con.State == ConnectionState.Closed)
                    _con.Open();
                return _command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (_command != null)
                {
                    _con.Close();
                }
            }
         } // Method Update() ends

        /**
        * Delete() is a method to handle Delete operation form application to database
        */
        public int Delete()
        {
            try
            {
                _command.Connection = _con;
                if (_con.State == ConnectionState.Closed)
                    _con.Open();
                return _command.ExecuteNonQuery();

           }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (_command != null)
                {
                    _con.Close();
                }
            }
        }  // Method Delete() Ends  

        /**
        * SelectScalarValue() is a method to handle fetch operation form application to database
        * objValue is used to return the output value from database system.
        */
        public void SelectScalarValue(ref object objValue)
        {

            try
            {
                _command.Connection = _con;
                if (_con.State == ConnectionState.Closed)
                    _con.Open();
                // Null when no rows come back; DBNull.Value when the first column of the first row
                // is NULL.
                objValue = _command.ExecuteScalar();
 
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (_command != null)
                {
                    _con.Close();
                }
            }

        }  // Method SelectScalarValue() Ends

        /**
        * Select() is a method to handle fetch operation form application to database
        * objReader is used to return the output from the fetch operation from database.
        */
        public void Select(ref SqlDataReader objReader)
        {
            try
            {
                _command.Connection = _con;
                if (_con.State == ConnectionState.Closed)
                    _con.Open();
                // The connection stays open for the reader, and closing the reader closes it. The
                // caller owns the reader and must close it; output parameters are filled only
                // after that.
                objReader = _command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception)
            {
                throw;
            }

        } // Method Select() Ends

        #endregion
    }
}
