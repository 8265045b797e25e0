/*
 * STAND-IN for Microsoft SQL Server, which can't be had on these machines.
 * A console program (mono SqlServer.exe [port], 1433 by default) that listens on 127.0.0.1, speaks the part
 * of the TDS protocol that Mono's SqlClient uses for the calls of CoreService.SQLDAO, and runs the five stored
 * procedures of EmployeeDB.sql on rows that it keeps in memory. Any login is taken; nothing is kept on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace SqlServer
{
    public class TdsServer
    {
        #region "Variables"

                                                                    // SQL collation for code page 1252, sent at login
        private static readonly byte[] _collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

                                                                    // Encoding of varchar values in that collation
        private static readonly Encoding _varCharEncoding = Encoding.GetEncoding(1252);

                                                                    // Rows of the Employee table: EmpID, EmpFirstName, EmpLastName, Country
        private readonly List<object[]> _employees = new List<object[]>();

                                                                    // Next identity value of EmpID
        private int _nextEmpID = 1;

        #endregion

        #region "Methods"

        public static void Main(string[] args)
        {
            new TdsServer().Start(args.Length > 0 ? int.Parse(args[0]) : 1433);
            Thread.Sleep(Timeout.Infinite);
        }

        /**
        * Start() listens on 127.0.0.1 at intPort and serves each connection on a thread of its own
        */
        public void Start(int intPort)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, intPort);
            listener.Start();
            Thread acceptThread = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client.GetStream())) { IsBackground = true }.Start();
                }
            });
            acceptThread.IsBackground = true;
            acceptThread.Start();
        }  // Method Start() Ends

        /**
        * Serve() answers each message of one connection: PRELOGIN, LOGIN7 and RPC requests
        */
        private void Serve(NetworkStream stream)
        {
            BinaryReader netReader = new BinaryReader(stream);
            byte[] request;
            byte msgType;
            try
            {
                while ((request = ReadMessage(netReader, out msgType)) != null)
                {
                    MemoryStream response = new MemoryStream();
                    BinaryWriter writer = new BinaryWriter(response, Encoding.Unicode);
                    switch (msgType)
                    {
                        case 0x12:                                  // PRELOGIN: version 15.0.2000, encryption not supported
                            writer.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 0x02 });
                            break;
                        case 0x10:                                  // LOGIN7: collation, LOGINACK, DONE
                            writer.Write(new byte[] { 0xE3, 8, 0, 7, 5 });
                            writer.Write(_collation);
                            writer.Write((byte)0);
                            writer.Write((byte)0xAD);
                            writer.Write((ushort)(1 + 4 + 1 + 2 * "SqlServer".Length + 4));
                            writer.Write(new byte[] { 1, 0x74, 0, 0, 4 });
                            WriteBVarChar(writer, "SqlServer");
                            writer.Write(new byte[] { 15, 0, 0x07, 0xD0 });
                            WriteDone(writer, 0xFD, 0x00, 0, 0);
                            break;
                        case 0x03:                                  // RPC: a stored procedure call
                            try
                            {
                                Execute(new BinaryReader(new MemoryStream(request), Encoding.Unicode), writer);
                            }
                            catch (Exception ex)
                            {
                                response.SetLength(0);
                                WriteError(writer, ex.Message);
                            }
                            break;
                        // Any other message, such as a SQL batch, gets only an empty DONE here and
                        // is not run, where SQL Server would run the batch.
                        default:
                            WriteDone(writer, 0xFD, 0x00, 0, 0);
                            break;
                    }
                    WriteMessage(stream, response.ToArray());
                }
            }
            catch (IOException)
            {
                // the client has gone
            }
            finally
            {
                stream.Close();
            }
        }  // Method Serve() Ends

        /**
        * Execute() reads the procedure name and parameters of an RPC request, runs the procedure
        * on the Employee rows and writes its results, rows affected and output parameter
        */
        private void Execute(BinaryReader reader, BinaryWriter writer)
        {
            reader.ReadBytes(reader.ReadInt32() - 4);                   // ALL_HEADERS
            string strProcName = new string(reader.ReadChars(reader.ReadUInt16()));
            reader.ReadUInt16();                                        // option flags

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                string strName = new string(reader.ReadChars(reader.ReadByte()));
                reader.ReadByte();                                      // status
                switch (reader.ReadByte())
                {
                    case 0x26:                                          // INTN
                        reader.ReadByte();
                        parameters[strName] = reader.ReadByte() == 0 ? null : (object)reader.ReadInt32();
                        break;
                    case 0xA7:                                          // BIGVARCHAR
                        reader.ReadBytes(2 + 5);
                        int intLength = reader.ReadUInt16();
                        parameters[strName] = intLength == 0xFFFF ? null : _varCharEncoding.GetString(reader.ReadBytes(intLength));
                        break;
                    // Only int and varchar parameters are read here; SQL Server takes parameters
                    // of every type.
                    default:
                        throw new NotSupportedException("Parameter " + strName + " is of a type that this stand-in does not read.");
                }
            }

            lock (_employees)
            {
                XmlElement employee;
                switch (strProcName)
                {
                    case "GetEmployee":
                        WriteRows(writer, _employees.FindAll(row => row[0].Equals(parameters["@EmpID"])));
                        break;
                    case "GetEmployees":
                        WriteRows(writer, _employees);
                        break;
                    case "InsertEmployee":
                        employee = ReadEmployeeXml(parameters["@xml"]);
                        _employees.Add(new object[] { _nextEmpID, Column(employee, "EmpFirstName"), Column(employee, "EmpLastName"), Column(employee, "Country") });
                        WriteDone(writer, 0xFF, 0x11, 0xC3, 1);
                        writer.Write((byte)0xAC);                       // RETURNVALUE @EmpID
                        writer.Write((ushort)1);
                        WriteBVarChar(writer, "@EmpID");
                        writer.Write(new byte[] { 0x01, 0, 0, 0, 0, 0x01, 0x00, 0x26, 4, 4 });
                        writer.Write(_nextEmpID++);
                        break;
                    case "UpdateEmployee":
                        employee = ReadEmployeeXml(parameters["@xml"]);
                        object[] values = { int.Parse(Column(employee, "EmpID")), Column(employee, "EmpFirstName"), Column(employee, "EmpLastName"), Column(employee, "Country") };
                        List<object[]> rows = _employees.FindAll(row => row[0].Equals(values[0]));
                        foreach (object[] row in rows)
                            Array.Copy(values, 1, row, 1, 3);      // all columns or none, as one UPDATE
                        WriteDone(writer, 0xFF, 0x11, 0xC5, rows.Count);
                        break;
                    case "DeleteEmployee":
                        WriteDone(writer, 0xFF, 0x11, 0xC4, _employees.RemoveAll(row => row[0].Equals(parameters["@EmpID"])));
                        break;
                    default:
                        throw new ArgumentException("Could not find stored procedure '" + strProcName + "'.");
                }
            }
            WriteDone(writer, 0xFE, 0x00, 0, 0);                        // DONEPROC
        }  // Method Execute() Ends

        /**
        * ReadEmployeeXml() loads an EmployeeDO as XMLSerialization writes it
        */
        private static XmlElement ReadEmployeeXml(object objXml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml((string)objXml);
            return xmlDoc.DocumentElement;
        }

        /**
        * Column() is the value of a NOT NULL column read from the employee XML
        */
        private static string Column(XmlElement employee, string strName)
        {
            if (employee[strName] == null)
                throw new ArgumentException("Cannot insert the value NULL into column '" + strName + "'.");
            return employee[strName].InnerText;
        }

        /**
        * WriteRows() writes the columns of the Employee table, the rows and the count of rows
        */
        private static void WriteRows(BinaryWriter writer, List<object[]> rows)
        {
            writer.Write(new byte[] { 0x81, 4, 0 });                    // COLMETADATA, 4 columns
            writer.Write(new byte[] { 0, 0, 0, 0, 0, 0, 0x38 });        // user type, flags, INT4
            WriteBVarChar(writer, "EmpID");
            foreach (string strColumn in new string[] { "EmpFirstName", "EmpLastName", "Country" })
            {
                writer.Write(new byte[] { 0, 0, 0, 0, 0, 0, 0xA7, 50, 0 });     // varchar(50)
                writer.Write(_collation);
                WriteBVarChar(writer, strColumn);
            }
            foreach (object[] row in rows)
            {
                writer.Write((byte)0xD1);                               // ROW
                writer.Write((int)row[0]);
                for (int i = 1; i < 4; i++)
                {
                    byte[] value = _varCharEncoding.GetBytes((string)row[i]);
                    writer.Write((ushort)value.Length);
                    writer.Write(value);
                }
            }
            WriteDone(writer, 0xFF, 0x11, 0xC1, rows.Count);
        }  // Method WriteRows() Ends

        /**
        * WriteError() writes an ERROR token and the DONEPROC that ends the failed call
        */
        private static void WriteError(BinaryWriter writer, string strMessage)
        {
            writer.Write((byte)0xAA);
            writer.Write((ushort)(4 + 1 + 1 + 2 + 2 * strMessage.Length + 1 + 2 * "SqlServer".Length + 1 + 4));
            // Every error goes out as number 50000, state 1, class 16, where SQL Server sends the
            // number of the actual error.
            writer.Write(50000);                                        // number
            writer.Write(new byte[] { 1, 16 });                         // state, class
            writer.Write((ushort)strMessage.Length);
            writer.Write(strMessage.ToCharArray());
            WriteBVarChar(writer, "SqlServer");
            WriteBVarChar(writer, "");
            writer.Write(1);                                            // line number
            WriteDone(writer, 0xFE, 0x02, 0, 0);
        }

        private static void WriteBVarChar(BinaryWriter writer, string strValue)
        {
            writer.Write((byte)strValue.Length);
            writer.Write(strValue.ToCharArray());
        }

        /**
        * WriteDone() writes a DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF) token
        */
        private static void WriteDone(BinaryWriter writer, byte token, ushort status, ushort curCmd, long rowCount)
        {
            writer.Write(token);
            writer.Write(status);
            writer.Write(curCmd);
            writer.Write(rowCount);
        }

        /**
        * ReadMessage() reads the packets of one message up to the one marked end of message;
        * null when the client has closed the connection
        */
        private static byte[] ReadMessage(BinaryReader netReader, out byte msgType)
        {
            MemoryStream message = new MemoryStream();
            byte[] header;
            msgType = 0;
            do
            {
                header = netReader.ReadBytes(8);
                if (header.Length < 8)
                    return null;
                msgType = header[0];
                int intLength = (header[2] << 8 | header[3]) - 8;
                byte[] body = netReader.ReadBytes(intLength);
                if (body.Length < intLength)
                    return null;
                message.Write(body, 0, intLength);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }  // Method ReadMessage() Ends

        /**
        * WriteMessage() sends a response as tabular result packets of 4096 bytes at most
        */
        private static void WriteMessage(NetworkStream stream, byte[] message)
        {
            int intOffset = 0;
            byte packetID = 1;
            do
            {
                // Packets are always at most 4096 bytes; the packet size the client asks for at
                // login is ignored, whereas SQL Server answers with the size it agrees to.
                int intSize = Math.Min(message.Length - intOffset, 4096 - 8);
                bool last = intOffset + intSize == message.Length;
                stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((intSize + 8) >> 8), (byte)(intSize + 8), 0, 0, packetID++, 0 }, 0, 8);
                stream.Write(message, intOffset, intSize);
                intOffset += intSize;
            } while (intOffset < message.Length);
        }  // Method WriteMessage() Ends

        #endregion
    }
}
