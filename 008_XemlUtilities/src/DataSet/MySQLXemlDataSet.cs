using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using MySql.Data.MySqlClient;
using Xeml.Document;
using Xeml.Sampling.Contracts;
using System.Collections.Generic;

namespace XemlUtilities.DataSet
{
	/// <summary>
	/// MySQL version of the data set. It points the Document table's insert and update hooks at the
	/// MySQL commands below, and it overrides the experimenter lookup, bulk insert, fill and
	/// user-name members of the base class.
	/// </summary>
	internal class MySQLXemlDataSet : XemlDataSet
	{
		#region Construction

		public MySQLXemlDataSet(XemlDocument xemlDocument, IDataProvider dataProvider)
			: base(xemlDocument, dataProvider)
		{
			// This runs after the base constructor, so Document already exists. From here on,
			// document rows saved through these hooks use the INSERT and UPDATE statements in this
			// class.
			Document.Insert = DocumentInsertMethod;
			Document.Update = DocumentUpdateMethod;
		}

		public MySQLXemlDataSet(IDataProvider dataProvider)
			: base(dataProvider)
		{
			// This constructor takes no document but wires the same two hooks, so both
			// construction paths save documents the same way.
			Document.Insert = DocumentInsertMethod;
			Document.Update = DocumentUpdateMethod;
		}

		#endregion

		/// <summary>
		/// Counts Experimenter rows with the given email inside the caller's transaction and
		/// returns true when there is at least one. A count of 2 still returns true.
		/// </summary>
		public override bool ExperimenterExists(string email, IDbConnection connection, IDbTransaction transaction)
		{
			using (var cmd = (MySqlCommand)connection.CreateCommand())
			{
				// The schema name is formatted into the SQL text, but the email is sent as a
				// parameter.
				cmd.CommandText = String.Format("SELECT count(*) as cnt FROM {0}.Experimenter WHERE Email = @Email;", xemlSchemaName);
				cmd.CommandType = CommandType.Text;
				cmd.Parameters.AddWithValue("@Email", email);
				cmd.Parameters["@Email"].Direction = ParameterDirection.Input;
				cmd.Transaction = (MySqlTransaction)transaction;

				// COUNT(*) with no GROUP BY gives exactly one row, so the HasRows check is only a
				// guard. When no email matches, the count is 0 and the method returns false.
				using (var reader = cmd.ExecuteReader(CommandBehavior.SingleRow))
				{
					try
					{
						reader.Read();
						if (!reader.HasRows)
						{
							return false;
						}

						var cnt = reader.GetInt32("cnt");
						return cnt > 0;
					}
					finally
					{
						reader.Close();
					}
				}
			}
		}

		/// <summary>
		/// Performs a bulk insert of a dataTable. Intended to insert new data, but
		/// will throw if inserting duplicated primary keys. If throwOnDuplicate is
		/// set to false, a duplicated primary key is reported with its own message.
		/// </summary>
		public override void BulkCopyTable(DataTable dataTable, IDbConnection con, IDbTransaction trans, bool throwOnDuplicate = true)
		{
			// sanity checks 
			if (dataTable.Rows.Count <= 0) return;
			// The command is bound to the caller's connection and transaction, so the bulk insert
			// commits or rolls back with the caller's other work.
			using (var cmd = new MySqlCommand(string.Empty, (MySqlConnection)con, (MySqlTransaction)trans))
			{
				try
				{
					// builds a list of all columns in the table
					// 1.
					var headers = dataTable.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToList();

					// 2. 
					// building the insert template. The template itself is built
					// in the form :
					// INSERT INTO `tablename` (column1, column2, column3)
					// VALUES (@_{0}_column1, @_{0}_column2, @_{0}_column3), 
					// (@_{0}_column1, @_{0}_column2, @_{0}_column3), 
					// (@_{0}_column1, @_{0}_column2, @_{0}_column3);
					// each {0} placeholder is meant to be used with a unique identification then.
					var insertTemplate = new StringBuilder("INSERT INTO `" + dataTable.TableName + "` (" +
						string.Join(", ", headers) + ") VALUES ");
					// For example, headers Id and Name give "(@_{0}_Id, @_{0}_Name)". Formatting
					// it with row index 1 gives "(@_1_Id, @_1_Name)".
					var valueRowTemplate = "(@_{0}_" + string.Join(", @_{0}_", headers) + ")";

					// 3. 
					// building the row values and matching the insert parameters
					int valuesCount = 0;
					// Each row gets its own parameter set, named by the row's zero-based index and
					// the column name. These names match the placeholders built from the same
					// index, so a table of 3 rows and 2 columns adds 6 parameters.
					foreach (DataRow row in dataTable.Rows)
					{
						foreach (DataColumn column in dataTable.Columns)
						{
							cmd.Parameters.AddWithValue(string.Format("@_{0}_{1}", valuesCount, column.ColumnName), row[column]);
						}

						// After the loop, valuesCount equals the row count. The pre-decrement
						// below turns it into the highest index, because GetValuesPlaceHolders
						// includes its upper bound.
						valuesCount++;
					}

					// 4.
					// Here we take the template and build it's lines having each unique id in each line
					var rowTemplates = this.GetValuesPlaceHolders(valueRowTemplate, --valuesCount);
					// now we merge theses lines with the insert template to build the query.
					string rows = string.Join(", ", rowTemplates);
					// For 3 rows, the VALUES list becomes "(@_0_...), (@_1_...), (@_2_...)", one
					// group for each parameter set added above.
					insertTemplate.Append(rows);
					cmd.CommandText = insertTemplate.ToString();
					// All rows go to the server as one INSERT statement in a single round trip.
					cmd.ExecuteNonQuery();
				}
				catch (MySqlException ex)
				{
					// 1022 and 1062 == mysql duplicated key
					if (!throwOnDuplicate && (ex.Number == 1022 || ex.Number == 1062)) {
						// Error numbers 1022 and 1062 get the duplicate-key message only when
						// throwOnDuplicate is false. With the default of true, they get the
						// general MySQL message instead. Either way the original exception is kept
						// as the inner exception.
						throw new Exception(string.Format("Duplicated key in {0}", dataTable.TableName), ex);
					} else {
						throw new Exception(string.Format("MySqlException in {0}", dataTable.TableName), ex);
					}
				}
				catch (Exception ex)
				{
					// Any other failure inside the try is wrapped with the table name, and the
					// original exception is kept as the inner exception.
					throw new Exception(string.Format("Exception in {0}", dataTable.TableName), ex);
				}
			}
		}

		/// <summary>
		/// Lazily yields the row template formatted with each index from 0 to max, inclusive. Here
		/// max is the last index, not a count, so a max of 2 gives three groups.
		/// </summary>
		private IEnumerable<string> GetValuesPlaceHolders(string template, int max)
		{
			for (int idx = 0; idx <= max; idx++)
			{
				yield return String.Format(template, idx);
			}
		}


		#region Protected methods

		/// <summary>
		/// Builds a call to the schema's GetDataSet stored procedure with the document's XemlId as
		/// its only parameter, but does not open the connection. Opening the connection and
		/// disposing the command are left to the caller, as Fill below does.
		/// </summary>
		protected override IDbCommand GetFillCommand(Guid XemlId, IDbConnection connection)
		{
			MySqlCommand cmd = ((MySqlConnection)connection).CreateCommand();
			cmd.CommandText = String.Format("{0}.GetDataSet", xemlSchemaName);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.AddWithValue("@XemlId", XemlId);
			return cmd;
		}

		public override void Fill(Guid XemlId)
		{
			// The connection comes from the data provider and is disposed when this method returns
			// or throws.
			using (MySqlConnection connection = (MySqlConnection)_dataProvider.BuildConnection())
			{
				using (var cmd = (MySqlCommand)GetFillCommand(XemlId, connection))
				{
					try
					{
						cmd.Connection.Open();
						// The reads run in a ReadUncommitted transaction that is disposed without
						// a commit. SequentialAccess means each row's columns must be read in
						// order. CloseConnection closes the connection once the reader is closed.
						using (cmd.Transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadUncommitted))
						using (var reader = cmd.ExecuteReader(CommandBehavior.SequentialAccess | CommandBehavior.CloseConnection))
						{
							#region code moved to a sand-box class, so it is easier to maintain
							// Passes the open reader to the Fill overload that takes a reader,
							// which consumes the procedure's results.
							Fill(reader);
							#endregion code moved to a sand-box class, so it is easier to maintain
						}
					}
					catch (Exception)
					{
						throw;
					}
					finally
					{
						// This also closes the connection when opening it or starting the reader
						// failed. If CloseConnection has already closed it, this call changes
						// nothing.
						cmd.Connection.Close();
					}

				}
			}
		}

		/// <summary>
		/// Inserts the document row and returns the id assigned by the database.
		/// </summary>
		protected short DocumentInsertMethod(DocumentRow row, IDbConnection connection, IDbTransaction trans)
		{
			using (MySqlCommand cmd = (MySqlCommand)connection.CreateCommand())
			{
				cmd.CommandType = CommandType.Text;
				// The schema name goes into the SQL text, and every value is a parameter. The
				// column list and the VALUES list must keep the same order and count.
				cmd.CommandText = String.Format(@"INSERT INTO {0}.Document
                        (XemlId,Name,StartDate,ObservationTime,Description,ExperimenterEmail,ExperimenterFirstName,ExperimenterLastName,Organisation,NameSpace,XemlVersion,Xeml)
                        VALUES
                        (@XemlId,@Name,@StartDate,@ObservationTime,@Description,@ExperimenterEmail,@ExperimenterFirstName,@ExperimenterLastName,@Organisation,@NameSpace,@XemlVersion,@Xeml);", xemlSchemaName);
				cmd.Transaction = (MySqlTransaction)trans;

				try
				{
					// Add parameters
					cmd.Parameters.AddWithValue("@XemlId", row.XemlId);
					// The four experimenter parameters are declared as VarChar(255) first. Each
					// one then gets either the row's value or DBNull.Value, depending on that
					// column's null check.
					cmd.Parameters.Add("@ExperimenterEmail", MySqlDbType.VarChar, 255);
					cmd.Parameters.Add("@ExperimenterFirstName", MySqlDbType.VarChar, 255);
					cmd.Parameters.Add("@ExperimenterLastName", MySqlDbType.VarChar, 255);
					cmd.Parameters.Add("@Organisation", MySqlDbType.VarChar, 255);

					if (row.IsExperimenterEmailNull())
						cmd.Parameters["@ExperimenterEmail"].Value = DBNull.Value;
					else
						cmd.Parameters["@ExperimenterEmail"].Value = row.ExperimenterEmail;

					if (row.IsExperimenterFirstNameNull())
						cmd.Parameters["@ExperimenterFirstName"].Value = DBNull.Value;
					else
						cmd.Parameters["@ExperimenterFirstName"].Value = row.ExperimenterFirstName;

					if (row.IsExperimenterLastNameNull())
						cmd.Parameters["@ExperimenterLastName"].Value = DBNull.Value;
					else
						cmd.Parameters["@ExperimenterLastName"].Value = row.ExperimenterLastName;

					if (row.IsOrganisationNull())
						cmd.Parameters["@Organisation"].Value = DBNull.Value;
					else
						cmd.Parameters["@Organisation"].Value = row.Organisation;

					cmd.Parameters.AddWithValue("@Name", row.Name);
					cmd.Parameters.AddWithValue("@StartDate", row.StartDate);
					cmd.Parameters.AddWithValue("@ObservationTime", row.ObservationTime);

					if (row.IsDescriptionNull())
						cmd.Parameters.AddWithValue("@Description", DBNull.Value);
					else
						cmd.Parameters.AddWithValue("@Description", row.Description);

					// The namespace and version come from XemlDocument, not from the row, so every
					// inserted document records the same values.
					cmd.Parameters.AddWithValue("@NameSpace", XemlDocument.XemlNameSpace);
					cmd.Parameters.AddWithValue("@XemlVersion", XemlDocument.Version);
					cmd.Parameters.AddWithValue("@Xeml", row.Xeml);

					foreach (MySqlParameter param in cmd.Parameters)
						param.Direction = ParameterDirection.Input;

					// An output parameter @Id is added. The id actually returned, however, is read
					// from LastInsertedId.
					MySqlParameter retParam = cmd.CreateParameter();
					retParam.ParameterName = "@Id";
					retParam.Direction = ParameterDirection.Output;
					retParam.MySqlDbType = MySqlDbType.UInt16;
					cmd.Parameters.Add(retParam);

					Debug.WriteLine("attempt to insert into Document table");
					cmd.ExecuteNonQuery();
					// LastInsertedId is a long. Convert.ToInt16 throws an OverflowException for
					// values above 32767, and the general catch below wraps it as an insert
					// failure.
					return Convert.ToInt16(cmd.LastInsertedId);
				}
				catch (MySqlException ex)
				{
					// Errors 1022 and 1062 are reported as a duplicate experiment name, naming the
					// schema and the document name, so the user knows to rename or delete the old
					// experiment.
					if (ex.Number == 1022 || ex.Number == 1062)
					{
						// The schema and document name go into the message so the user can tell
						// which experiment collides.
						throw new Exception(string.Format("The XEML store does not allow duplicated document names in table {0}.Document! There is already an experiment with the name '{1}'. Change the experiment name or delete the old experiment from the XEML store before reattempting to upload this experiment.", xemlSchemaName, row.Name), ex);
					}
					else
					{
						throw new Exception("SqlException in Document.Insert()", ex);
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Exception in Document.Insert()", ex);
				}
			}
		}

		/// <summary>
		/// Rewrites every listed column of the Document row whose id equals internalId. The server
		/// stamps DATE with NOW() and USER_NAME with USER(), so those two columns never come from
		/// the row.
		/// </summary>
		protected void DocumentUpdateMethod(DocumentRow row, IDbConnection connection, IDbTransaction trans, short internalId)
		{
			using (MySqlCommand cmd = (MySqlCommand)connection.CreateCommand())
			{
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = String.Format(@"Update {0}.`Document` Set
                            `XemlId` = @XemlId,
                            `Name` = @Name,
                            `StartDate` = @StartDate,
                            `ObservationTime` = @ObservationTime,
                            `Description` = @Description,
                            ExperimenterEmail = @ExperimenterEmail,
                            ExperimenterFirstName = @ExperimenterFirstName,
                            ExperimenterLastName = @ExperimenterLastName,
                            Organisation = @Organisation,
                            `NameSpace` = @NameSpace,
                            `XemlVersion` =@XemlVersion,
                            `Xeml` = @Xeml,
                            `DATE` = NOW(),
                            `USER_NAME` = USER() WHERE `id` = @id;", xemlSchemaName);
				cmd.Transaction = (MySqlTransaction)trans;

				try
				{
					// Add parameters
					cmd.Parameters.AddWithValue("@id", internalId);
					cmd.Parameters.AddWithValue("@XemlId", row.XemlId);
					cmd.Parameters.Add("@ExperimenterEmail", MySqlDbType.VarChar, 255);
					cmd.Parameters.Add("@ExperimenterFirstName", MySqlDbType.VarChar, 255);
					cmd.Parameters.Add("@ExperimenterLastName", MySqlDbType.VarChar, 255);
					cmd.Parameters.Add("@Organisation", MySqlDbType.VarChar, 255);

					if (row.IsExperimenterEmailNull())
						cmd.Parameters["@ExperimenterEmail"].Value = DBNull.Value;
					else
						cmd.Parameters["@ExperimenterEmail"].Value = row.ExperimenterEmail;

					if (row.IsExperimenterFirstNameNull())
						cmd.Parameters["@ExperimenterFirstName"].Value = DBNull.Value;
					else
						cmd.Parameters["@ExperimenterFirstName"].Value = row.ExperimenterFirstName;

					if (row.IsExperimenterLastNameNull())
						cmd.Parameters["@ExperimenterLastName"].Value = DBNull.Value;
					else
						cmd.Parameters["@ExperimenterLastName"].Value = row.ExperimenterLastName;

					if (row.IsOrganisationNull())
						cmd.Parameters["@Organisation"].Value = DBNull.Value;
					else
						cmd.Parameters["@Organisation"].Value = row.Organisation;

					cmd.Parameters.AddWithValue("@Name", row.Name);
					cmd.Parameters.AddWithValue("@StartDate", row.StartDate);
					cmd.Parameters.AddWithValue("@ObservationTime", row.ObservationTime);

					if (row.IsDescriptionNull())
						cmd.Parameters.AddWithValue("@Description", DBNull.Value);
					else
						cmd.Parameters.AddWithValue("@Description", row.Description);

					cmd.Parameters.AddWithValue("@NameSpace", XemlDocument.XemlNameSpace);
					cmd.Parameters.AddWithValue("@XemlVersion", XemlDocument.Version);
					cmd.Parameters.AddWithValue("@Xeml", row.Xeml);

					// Parameters added with AddWithValue are already input parameters by default.
					// This loop makes that explicit for the Add-declared ones as well.
					foreach (MySqlParameter param in cmd.Parameters)
						param.Direction = ParameterDirection.Input;

					Debug.WriteLine("attempt to update into Document table");
					// If no row has the given id, the update affects nothing and raises no error,
					// because the affected-row count is discarded.
					cmd.ExecuteNonQuery();
				}
				catch (Exception ex)
				{
					// Every failure, including duplicate-key errors, gets this same wrapped
					// message, unlike the insert, which reports duplicates separately.
					throw new Exception("Exception in Document.Update()", ex);
				}
			}
		}

		#endregion Protected methods


		/// <summary>
		/// Returns SQL function text rather than a user name. The function matches the USER() that
		/// the update statement writes into USER_NAME.
		/// </summary>
		public override string GetUserNameFunction()
		{
			return "USER()";
		}
	}
}
