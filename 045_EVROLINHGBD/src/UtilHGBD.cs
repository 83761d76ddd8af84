/*
 * Collects database helpers for the application: it moves files into and out of binary columns,
 * counts and walks non-working days from the CalendarioDet_TH calendar table, checks whether a
 * novelty type falls inside an active schedule in Cronograma_TH, and reads single values from
 * several lookup tables. Every method works through the Motor inherited from BaseBD, which creates
 * connections, commands and parameter placeholders, reads scalars and formats SQL literals. The
 * business-day methods are layered: SumaDiasHabiles, the vacation variants, DiferenciaDiasHabiles
 * and DiasFestivos all rely on DiasNoHabiles or DiasNoHabilesLista, while FechaHabilSiguiente and
 * CantidadDia call EsNoHabil once per day. The schedule checks first call
 * AplicaCronogramaEnNovedad and read configuration entries before querying. No state is kept
 * between calls apart from the Motor.
 */
using System; 
using System.Collections.Generic;
using System.Data;
using EvbeLio.PP.Modelo;
using System.Data.OracleClient;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Core.Objects;
using System.Runtime.CompilerServices;
using EvbeLio.HG.Modelo;

namespace EVROLIN.HG.BD
{
	/// <summary>
	/// Data-access helper that holds no fields of its own and depends on the Motor supplied at
	/// construction.
	/// </summary>
	public class UtilHGBD : BaseBD
	{
		/// <summary>
		/// The Motor passed here is what every later method uses to reach the database and to build
		/// SQL text.
		/// </summary>
		public UtilHGBD(Motor MotorBD) : base(MotorBD)
		{
		}
		
		/// <summary>
		/// Streams a file into an Oracle LOB column instead of binding the whole file as one
		/// parameter.
		/// </summary>
		private void ActualizarChunkBlobOracle(string Tabla, string Columna, string Condicion, string PathBlob)
		{
			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				using (IDbCommand dcMod = Motor.CrearCommand(dcCon))
				{
					// FOR UPDATE locks the selected row for the transaction opened below, so the
					// LOB locator read from it can be written and then committed. Condicion must
					// match a row, and only the first row returned is written.
					string ssql = "Select " + Columna + " from " + Tabla + " where " + Condicion + " for update";
					dcMod.CommandText = ssql;
					dcMod.Connection.Open();
					try
					{
						dcMod.Transaction = dcMod.Connection.BeginTransaction();
						OracleLob lobBlob;
						OracleDataReader oracleDataReader = (OracleDataReader) dcMod.ExecuteReader();
						try
						{
							oracleDataReader.Read();
							lobBlob = oracleDataReader.GetOracleLob(0);
							// Chunk size is 100 KB, so a 250 KB file goes out as writes of 102400,
							// 102400 and 51200 bytes.
							int MaxChunkSizeKb = 100;
							int tamano = 1024*MaxChunkSizeKb;
							int TamanoSql;
							FileStream MiFileStreamFrom = new FileStream(PathBlob, FileMode.Open, FileAccess.Read);
							byte[] Buffer = new byte[tamano];
							// Read returns 0 at end of file, which ends the loop; TamanoSql keeps
							// the last short chunk from writing stale buffer bytes.
							while ((TamanoSql = MiFileStreamFrom.Read(Buffer, 0, tamano)) > 0)
							{
								lobBlob.Write(Buffer, 0, TamanoSql);
							}
							MiFileStreamFrom.Close();
						}
						finally
						{
							// The reader is disposed before the commit so the provider has
							// finished with the row before the transaction completes.
							if (oracleDataReader != null)
								((IDisposable) oracleDataReader).Dispose();
						}
						dcMod.Transaction.Commit();
					}
					finally
					{
						dcMod.Connection.Close();
					}
				}
			}
		}
		
		/// <summary>
		/// Chooses the writer from the database type on the connection certificate: Oracle uses
		/// chunked LOB writes, and every other type uses a single parameterised UPDATE.
		/// </summary>
		public void ActualizarBlob(string Tabla, string Columna, string Condicion, string PathBlob)
		{
			switch (Motor.Certificado.TipoBD)
			{
				case EnumTipoBD.Oracle:
					ActualizarChunkBlobOracle(Tabla, Columna, Condicion, PathBlob);
					break;
				default:
					ActualizarBlobGeneral(Tabla, Columna, Condicion, PathBlob);
					break;
			}
		}

		/// <summary>
		/// Loads the whole file into memory and writes it with one UPDATE that binds it as a binary
		/// parameter. The length is cast to int, so the file has to fit in an int-sized byte array.
		/// </summary>
		private void ActualizarBlobGeneral(string Tabla, string Columna, string Condicion, string PathBlob)
		{
			FileStream MiFileStream = new FileStream(PathBlob, FileMode.Open, FileAccess.Read);
			int dataLength = (int) MiFileStream.Length;
			byte[] dataBytes = new byte[dataLength];
			MiFileStream.Read(dataBytes, 0, dataLength);
			MiFileStream.Close();
			IDbCommand dcAct;
			IDbConnection dcCon = Motor.CrearConnection();
			dcAct = Motor.CrearCommand(dcCon);
			// An empty file runs no statement at all, so the column keeps whatever value it held
			// before.
			if (dataLength > 0)
			{
				// CrearParam both registers the parameter and returns its placeholder text, which
				// is concatenated straight into the SQL.
				dcAct.CommandText = "Update " + Tabla + " set " + Columna + "=" + Motor.CrearParam(dcAct, "ColBlob", DbType.Binary, dataLength);
				// With an empty Condicion no WHERE clause is added and every row of the table is
				// updated.
				if (Condicion != "")
					dcAct.CommandText = dcAct.CommandText + " where " + Condicion;
				Motor.ValorParam(dcAct, "ColBlob", dataBytes);
				Motor.EjecutarNoQuery(dcAct);
			}
			dcAct.Dispose();
			dcCon.Dispose();
		}
		
		/// <summary>
		/// Counts rows in CalendarioDet_TH for the calendar whose FechaNoHabil lies between the two
		/// dates. SQL BETWEEN includes both ends. The summing and difference methods below rely on
		/// this count.
		/// </summary>
		public decimal DiasNoHabiles(decimal CodCalendario, DateTime FechaIni, DateTime FechaFin)
		{
			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				using (IDbCommand dcSel = Motor.CrearCommand(dcCon))
				{
					dcSel.CommandText = "Select Count(*) " 
					                    + "From CalendarioDet_TH " 
					                    + " WHERE CodCalendario=" + Motor.CrearParam(dcSel, "CodCalendario")
					                    + " AND FechaNoHabil between " + Motor.CrearParam(dcSel, "FechaIni", DbType.DateTime)  + " and " + Motor.CrearParam(dcSel, "FechaFin", DbType.DateTime);
					Motor.ValorParam(dcSel, "CodCalendario", CodCalendario);
					Motor.ValorParam(dcSel, "FechaIni", FechaIni);
					Motor.ValorParam(dcSel, "FechaFin", FechaFin);
					// The scalar is turned back into a decimal through its string form, so a
					// provider that returns any numeric type still works.
					return decimal.Parse(Motor.LeerEscalar(dcSel).ToString());
				}
			}
		}
		
		/// <summary>
		/// Same filter as DiasNoHabiles, but returns the matching dates themselves. The query has
		/// no ORDER BY, so the list is in whatever order the database returns it.
		/// </summary>
		public List<DateTime> DiasNoHabilesLista(decimal CodCalendario, DateTime FechaIni, DateTime FechaFin)
		{
			List<DateTime> Fechas = new List<DateTime>();
			DataTable dt = new DataTable();
			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				using (IDbCommand dcSel = Motor.CrearCommand(dcCon))
				{
					dcSel.CommandText = "Select FECHANOHABIL FECHA "
						+ "From CalendarioDet_TH " 
						+ " WHERE CodCalendario=" + Motor.CrearParam(dcSel, "CodCalendario") 
						+ " AND FechaNoHabil between " + Motor.CrearParam(dcSel, "FechaIni", DbType.DateTime)  + " and " + Motor.CrearParam(dcSel, "FechaFin", DbType.DateTime);
					Motor.ValorParam(dcSel, "CodCalendario", CodCalendario);
					Motor.ValorParam(dcSel, "FechaIni", FechaIni);
					Motor.ValorParam(dcSel, "FechaFin", FechaFin);
					Motor.CargarDatos(dt, dcSel);
				}
			}
			if (dt != null)
			{
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					// Only the first column, FECHA, is read, and it is cast directly to DateTime.
					Fechas.Add((DateTime)dt.Rows[i][0]);
				}
			}
			return Fechas;
		}

		/// <summary>
		/// Returns the concept codes of a collection as a quoted, comma-separated string ready for
		/// an SQL IN list. For example, codes A and B give 'A','B', and a collection with no rows
		/// gives an empty string.
		/// </summary>
		public string CargarColeccion(string codColeccion)
		{
			IDbCommand dcSel;
			IDbConnection dcCon = null;
			IDataReader dr;
			var model = new List<Coleccion_M>();
			var listConceptos = string.Empty;
			try
			{
				using (dcCon = Motor.CrearConnection())
				{
					dcCon.Open();
					using (dcSel = Motor.CrearCommand(dcCon))
					{
						dcSel.CommandText = " SELECT CODCOLECCION,CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = " + Motor.CrearParam(dcSel, "codColeccion", codColeccion);

						using (dr = Motor.EjecutarReader(dcSel))
						{
							while (dr.Read())
							{
								model.Add(new Coleccion_M()
								{
									CODCOLECCION = dr["CODCOLECCION"] .ToString(),
									CODCONCEPTO = dr["CODCONCEPTO"].ToString()
								});
							}
						}
						dr.Dispose();
						dr.Close();
						for (var i = 0; i < model.Count; i++)
						{
							listConceptos += "'" + model[i].CODCONCEPTO + "'";
							// A comma follows every code except the last one, so there is no
							// trailing separator.
							if (i < model.Count-1)
								listConceptos += ",";
						}
					}
					return listConceptos;
				}
			}
			catch (Exception ex)
			{
				// Callers receive a plain Exception carrying only the original message, not the
				// original exception type.
				throw new Exception(ex.Message);
			}
			finally
			{
				if (dcCon.State == ConnectionState.Open)
				{
					dcCon.Close();
				}
			}
		}

		/// <summary>
		/// Looks up the employee code for an engagement number. The default passed is "", so a
		/// missing row also gives "".
		/// </summary>
		public string CodEmpleado(decimal NumVinculacion)
		{
			return Motor.LeerEscalar("CodEmpleado", "Vinculacion_TPP", "NumVinculacion=" + Motor.Sql.Numero(NumVinculacion), "").ToString();
		}

		/// <summary>
		/// Reads the label text for a code. The default is "", and the result is cast to string.
		/// </summary>
		public string ObtenerEtiqueta(string CodEtiqueta)
		{
			string Etiqueta = "";
			Etiqueta = (string)Motor.LeerEscalar("Etiqueta", "Etiqueta_Th", "CodEtiqueta=" + Motor.Sql.Cadena(CodEtiqueta), "");
			return Etiqueta;
		}
		
		/// <summary>
		/// The flag counts as true only when the stored value is exactly "S". A missing row falls
		/// back to "N" and gives false.
		/// </summary>
		public bool EsObligatorio(string CodObligatorio)
		{
			string EsObligatorio = "";
			EsObligatorio = (string)Motor.LeerEscalar("EsObligatorio", "Obligatorio_TH", "CodObligatorio=" + Motor.Sql.Cadena(CodObligatorio), "N");
			return EsObligatorio == "S";
		}
		
		/// <summary>
		/// Checks one date against the calendar. It returns true only when exactly one
		/// CalendarioDet_TH row matches, so both zero rows and a duplicated date give false.
		/// </summary>
		public bool EsNoHabil(decimal CodCalendario, DateTime Fecha)
		{
			decimal iCnt;
			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				using (IDbCommand dcSel = Motor.CrearCommand(dcCon))
				{
					dcSel.CommandText = "Select Count(*) " 
					                    + "From CalendarioDet_TH " 
					                    + " WHERE CodCalendario=" + Motor.CrearParam(dcSel, "CodCalendario") 
					                    + " AND FechaNoHabil =" + Motor.CrearParam(dcSel, "Fecha", DbType.DateTime);
					Motor.ValorParam(dcSel, "CodCalendario", CodCalendario);
					Motor.ValorParam(dcSel, "Fecha", Fecha);
					iCnt = decimal.Parse(Motor.LeerEscalar(dcSel).ToString());
				}
			}
			return iCnt == 1;
		}
		
		/// <summary>
		/// Fills the regular expression and message for a key from the first active pattern row
		/// (Activo='S') linked to that key.
		/// </summary>
		public void Patron(string CodClave, ref string ExpresionRegular, ref string Mensaje)
		{
			using (IDbConnection cn = Motor.CrearConnection())
			{
				using (IDbCommand dcPatron = Motor.CrearCommand(cn))
				{
					dcPatron.CommandText = "Select ExpresionRegular,Mensaje From Patron_TH P,PatronAplicar_TH PA where P.CodPatron = PA.CodPatron and PA.Activo='S' AND CodClave=" + Motor.CrearParam(dcPatron, "CodClave");
					Motor.ValorParam(dcPatron, "CodClave", CodClave);
					cn.Open();
					try
					{
						using (IDataReader dr = Motor.CrearDataReader(dcPatron))
						{
							// ExpresionRegular is cleared before reading, but Mensaje keeps the
							// caller's value when no pattern row exists.
							ExpresionRegular = "";
							if (dr.Read())
							{
								ExpresionRegular = (string)dr["ExpresionRegular"];
								Mensaje = (string)dr["Mensaje"];
							}
							dr.Close();
						}
					}
					finally
					{
						cn.Close();
					}
				}
			}
		}
		
		/// <summary>
		/// Finds the last day of a span that holds DiasHabiles working days starting at FechaIni.
		/// It stretches the end date until the non-working count stops growing. Example: 5 days
		/// from the 1st gives an end on the 5th. If the 1st to the 5th holds one holiday, the end
		/// becomes the 6th; if the 6th is also a holiday, the count rises to 2 and the end becomes
		/// the 7th; the loop stops once a recount adds nothing.
		/// </summary>
		public DateTime SumaDiasHabiles(int CodCalendario, DateTime FechaIni, int DiasHabiles)
		{
			DateTime FFinal, HF;
			decimal DiasNohab = decimal.Zero;
			decimal DiasNohabaux = decimal.Zero;
			HF = FechaIni;
			// Zero days returns the start date itself. Without this check the end would be
			// FechaIni minus one day.
			if (DiasHabiles == 0)
				return FechaIni;
			FFinal = HF.AddDays(DiasHabiles - 1);
			while (true)
			{
				DiasNohabaux = DiasNohab;
				DiasNohab = DiasNoHabiles(CodCalendario, HF, FFinal);
				if (DiasNohab > DiasNohabaux)
				{
					// The end is always recomputed from the fixed start HF, so each holiday found
					// adds exactly one day to the span.
					FFinal = HF.AddDays(DiasHabiles + (int)DiasNohab - 1);
				}
				else
					break;
			}
			return FFinal;
		}

		/// <summary>
		/// Works like SumaDiasHabiles, but after the holiday count settles it makes one pass that
		/// pushes the end one day later for every 31st in the span. For example, starting Jan 29
		/// with 3 days and no holidays, the end is first Jan 31; the 31st pushes it to Feb 1, and
		/// the recount still finds no holidays, so Feb 1 is returned.
		/// </summary>
		public DateTime SumaDiasHabilesVacaciones(int CodCalendario, DateTime FechaIni, int DiasHabiles)
		{
			DateTime FFinal, HF,hff;
			decimal DiasNohab = decimal.Zero;
			decimal DiasNohabaux = decimal.Zero;
			hff = FechaIni;
			HF = FechaIni;
			FFinal = HF.AddDays(DiasHabiles - 1);
			while (true)
			{
				DiasNohabaux = DiasNohab;
				DiasNohab = DiasNoHabiles(CodCalendario, HF, FFinal);
				if (DiasNohab > DiasNohabaux)
				{
					FFinal = HF.AddDays(DiasHabiles + (int)DiasNohab - 1);
				}
				else {
					// hff is still equal to FechaIni only before the 31st pass has run. Once the
					// pass has advanced it, the next time the count settles the loop exits through
					// the else branch.
					if (hff == FechaIni)
					{
							DateTime FFinalInicial = FFinal;
							// The walk covers FechaIni through the end found before any extension,
							// both days included, checking each date's day of month.
							for (long i = 0; i <= (FFinalInicial - FechaIni).TotalDays; i++)
							{
								if (hff.Day == 31)
								{
									FFinal = FFinal.AddDays(1);
									// DiasHabiles grows with each 31st, so later recomputations of
									// FFinal keep the extra days.
									DiasHabiles++;
								}
								hff = hff.AddDays(1);
							}							
							DiasNohab = DiasNoHabiles(CodCalendario, HF, FFinal);
							// If the extension brought no new holidays into range, the result is
							// final. Otherwise both counters are reset so the holiday loop runs
							// again over the longer span.
							if (DiasNohab == DiasNohabaux)
							{
								break;
							}
							DiasNohab = 0; DiasNohabaux = 0;							
					}
					else
						break;
				}
			}
			return FFinal;
		}

		/// <summary>
		/// Walks day by day from FechaIni to a moving end date. Every 31st passed pushes the end
		/// one day later. Each time the walk reaches the end, the non-working dates in the stretch
		/// just covered are fetched, and every one that is not a 31st pushes the end one more day.
		/// </summary>
		public DateTime SumaDiasHabilesVacaciones2(int CodCalendario, DateTime FechaIni, int DiasHabiles)
		{
			DateTime FFinal, HF, hff;
			List<DateTime> comparacion = null;
			int diasExcel = 0;
			int dend = 0;
			HF = FechaIni;
			hff = HF.AddDays(DiasHabiles-1);
			FFinal = HF.AddDays(DiasHabiles - 1);

			for (; HF <= FFinal; HF = HF.AddDays(1))
			{				
				if (HF.Day == 31)
				{
					diasExcel++;
					FFinal = FFinal.AddDays(1);
				}
				// FechaIni is moved past the current end so the next fetch covers only the newly
				// added days. For example, Jan 30 with 2 days: the 31st pushes the end to Feb 1;
				// if Feb 1 is listed as non-working, the end moves to Feb 2, and the fetch for Feb
				// 2 finds nothing, so Feb 2 is returned.
				if (HF == FFinal)
				{
					 comparacion = DiasNoHabilesLista(CodCalendario, FechaIni, FFinal);
					FechaIni = FFinal.AddDays(1);
					for (int i = 0; i < comparacion.Count; i++)
					{
						if (comparacion[i].Day != 31)
						{
							dend++;
							FFinal = FFinal.AddDays(1);
						}
					}
				}
			}			
			return FFinal;
		}

		/// <summary>
		/// Returns the working days between two dates with both ends counted. The result is
		/// negative when FechaIni is after FechaFin.
		/// </summary>
		public decimal DiferenciaDiasHabiles(int CodCalendario, DateTime FechaIni, DateTime FechaFin)
		{
			DateTime FFinal, HF, HF1;
			int signo = 1;
			HF = FechaIni;
			HF1 = FechaFin;
			// The dates are swapped so the calendar query always receives an ascending range, and
			// the sign records the original order.
			if (HF > HF1)
			{
				HF = FechaFin;
				HF1 = FechaIni;
				signo = -1;
			}

			FFinal = HF;
			// Adds one to the "D" difference from Comun.Fecha.DateDiff so both end dates count. If
			// that difference is 4 and one holiday falls in range, the result is 5 - 1 = 4, or -4
			// when the dates came in reversed.
			decimal DiferenciasdiasCalendario = (decimal)Comun.Fecha.DateDiff("D", HF, HF1) + 1;
			decimal DiasNom = DiasNoHabiles(CodCalendario, HF, HF1);
			return (DiferenciasdiasCalendario - DiasNom) * signo;
		}
		
		/// <summary>
		/// Same date normalisation as DiferenciaDiasHabiles, but the result is only the signed
		/// count of non-working days in the range.
		/// </summary>
		public decimal DiasFestivos(int CodCalendario, DateTime FechaIni, DateTime FechaFin)
		{
			DateTime FFinal, HF, HF1;
			int signo = 1;
			HF = FechaIni;
			HF1 = FechaFin;
			if (HF > HF1)
			{
				HF = FechaFin;
				HF1 = FechaIni;
				signo = -1;
			}
			FFinal = HF;
			decimal DiferenciasdiasCalendario = (decimal)Comun.Fecha.DateDiff("D", HF, HF1) + 1;
			decimal DiasNom = DiasNoHabiles(CodCalendario, HF, HF1);
			return DiasNom * signo;
		}

		/// <summary>
		/// Reads the calendar assigned to an engagement. A missing row falls back to the default 0,
		/// which int.Parse turns into calendar 0.
		/// </summary>
		public int CodCalendario(decimal NumVinculacion)
		{
			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				using (IDbCommand dcSel = Motor.CrearCommand(dcCon))
				{
					dcSel.CommandText = "SELECT CodCalendario FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion);
					return int.Parse(Motor.LeerEscalar(dcSel, 0).ToString());
				}
			}
		}

		/// <summary>
		/// Returns the first working day strictly after Fecha; Fecha itself is never returned. It
		/// issues one EsNoHabil query per day tried and keeps looping while every day is marked
		/// non-working.
		/// </summary>
		public DateTime FechaHabilSiguiente(int CodCalendario, DateTime Fecha)
		{
			DateTime fr = Fecha;
			while (true)
			{
				fr = fr.AddDays(1);
				if (!EsNoHabil(CodCalendario, fr))
				{
					break;
				}
			}
			return fr;
		}

		/// <summary>
		/// Creates or truncates the target file and streams the command's first column into it. The
		/// file is closed even if the download fails, which can leave a partial file behind.
		/// </summary>
		public void DescargarArchivo(string ArchivoDestino, IDbCommand dcSel)
		{
			FileStream fs = new FileStream(ArchivoDestino, FileMode.Create);
			try
			{
				DescargarArchivoChunk(fs, dcSel);
			}
			finally
			{
				fs.Close();
			}
		}

		/// <summary>
		/// The three arguments are placed into the SELECT text as given. The connection is left
		/// closed here, because DescargarArchivoChunk opens and closes it itself.
		/// </summary>
		public void DescargarArchivo(string ArchivoDestino, string ColumnaArchivo, string TablaArchivo, string Cond)
		{
			IDbCommand dcSel;
			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				using (dcSel = Motor.CrearCommand(dcCon))
				{
					dcSel.CommandText = string.Format("Select {0} from {1} Where {2}", ColumnaArchivo, TablaArchivo, Cond);
					DescargarArchivo(ArchivoDestino, dcSel);
				}
			}
		}

		/// <summary>
		/// Copies the first column of the first row to the stream in 128 KB pieces. The caller
		/// passes a command whose connection is not yet open.
		/// </summary>
		public void DescargarArchivoChunk(Stream Salida, IDbCommand dcSel)
		{
			const int MaxChunkKbSize = 128;
			long startIndex = 0;
			long retval;
			byte[] buffer = new byte[1024 * MaxChunkKbSize];
			dcSel.Connection.Open();
			try
			{
				// SequentialAccess lets the provider stream the column instead of loading the
				// whole value, which is why reading is done with GetBytes and an increasing
				// offset.
				using (IDataReader dr = Motor.CrearDataReader(dcSel, CommandBehavior.SequentialAccess))
				{
					if (dr.Read())
					{
						while (true)
						{
							// GetBytes returns how many bytes it copied, and 0 once the value is
							// exhausted. A 300 KB value arrives as 131072, 131072 and 45056 bytes,
							// then 0.
							retval = dr.GetBytes(0, startIndex, buffer, 0, 1024 * MaxChunkKbSize);
							if (retval == 0)
							{
								break;
							}
							Salida.Write(buffer, 0, (int)retval);
							Salida.Flush();
							startIndex += retval;
						}
					}
				}
			}
			finally
			{
				dcSel.Connection.Close();
			}
		}

		/// <summary>
		/// Reads the frequency code of one engagement detail row. The numbers are written into the
		/// condition through ToString, and a missing row gives 0.
		/// </summary>
		public decimal CodFrecuencia(decimal NumVinculacion, decimal VinculacionDet)
		{
			decimal codFrecuencia;
			string cond = "NumVinculacion = " + NumVinculacion.ToString() + " AND VinculacionDet = "+ VinculacionDet.ToString();
			codFrecuencia = decimal.Parse(Motor.LeerEscalar("CodFrecuencia", "VinculacionDet_TPP", cond, 0).ToString());
			return codFrecuencia;
		}

		/// <summary>
		/// Start date of a frequency. A missing row gives 1900-01-01, and the value is read back
		/// through ToString and DateTime.Parse under the current culture.
		/// </summary>
		public DateTime FrecuenciaFechaIni(decimal CodFrecuencia)
		{
			DateTime fechaini = DateTime.Parse(Motor.LeerEscalar(
				"FechaIni"
				, "Frecuencia_TCL"
				, "CodFrecuencia = " + Motor.Sql.Numero(CodFrecuencia)
				, new DateTime(1900, 1, 1)).ToString());
			return fechaini;
		}

		/// <summary>
		/// Start date of the schedule for a novelty type in a given state, with 1900-01-01 when no
		/// row matches.
		/// </summary>
		public DateTime CronogramaFechaIni(decimal CodNovedadTipo, decimal CodEstado)
		{
			DateTime fechaini = DateTime.Parse(Motor.LeerEscalar(
				"FechaIni"
				, "CRONOGRAMA_TH"
				, "CODNOVEDADTIPO = " + Motor.Sql.Numero(CodNovedadTipo) + " AND CODCRONOGRAMAESTADO = " + Motor.Sql.Numero(CodEstado)
				, new DateTime(1900, 1, 1)).ToString());
			return fechaini;
		}

		/// <summary>
		/// When frecuencia is true, the schedule is also joined to Frecuencia_TCL and filtered by
		/// CodFrecuencia. When it is false, CodFrecuencia is ignored and this behaves like the
		/// two-argument overload.
		/// </summary>
		public DateTime CronogramaFechaIni(decimal CodNovedadTipo, decimal CodEstado, decimal CodFrecuencia, bool frecuencia = false)
		{
			DateTime fechaini;
			if (frecuencia)
			{
				string SqlFecha = "SELECT C.FECHAINI FROM CRONOGRAMA_TH C INNER JOIN FRECUENCIA_TCL F ON C.CODFRECUENCIA = F.CODFRECUENCIA" +
					" WHERE " +
					" C.CODCRONOGRAMAESTADO = " + Motor.Sql.Numero(CodEstado) +
					" AND C.CODNOVEDADTIPO = " + Motor.Sql.Numero(CodNovedadTipo) +
					" AND F.CODFRECUENCIA = " + Motor.Sql.Numero(CodFrecuencia);
				fechaini = DateTime.Parse(Motor.LeerEscalar(SqlFecha, new DateTime(1900, 1, 1)).ToString());
				
			}
			else
				fechaini = DateTime.Parse(Motor.LeerEscalar(
				"FechaIni"
				, "CRONOGRAMA_TH"
				, "CODNOVEDADTIPO = " + Motor.Sql.Numero(CodNovedadTipo) + " AND CODCRONOGRAMAESTADO = " + Motor.Sql.Numero(CodEstado)
				, new DateTime(1900, 1, 1)).ToString());
			return fechaini;
		}

		/// <summary>
		/// End date of the schedule for a novelty type and state, defaulting to 1900-01-01.
		/// </summary>
		public DateTime CronogramaFechaFin(decimal CodNovedadTipo, decimal CodEstado)
		{
			DateTime fechaFin = DateTime.Parse(Motor.LeerEscalar(
				"FechaFin"
				, "CRONOGRAMA_TH"
				, "CODNOVEDADTIPO = " + Motor.Sql.Numero(CodNovedadTipo) + " AND CODCRONOGRAMAESTADO = " + Motor.Sql.Numero(CodEstado)
				, new DateTime(1900, 1, 1)).ToString());
			return fechaFin;
		}
		/// <summary>
		/// True when at least one schedule of the type and state has a FechaIni–FechaFin range that
		/// includes FechaOcurrencia. The frecuencia flag adds the frequency join and filter, as in
		/// CronogramaFechaIni.
		/// </summary>
		public bool CronogramaEntre(decimal CodNovedadTipo, decimal CodEstado, DateTime FechaOcurrencia, decimal CodFrecuencia, bool frecuencia = false)
		{

			string sql = string.Empty;
			if (frecuencia)
			{
				sql = "SELECT COUNT(*) FROM CRONOGRAMA_TH C INNER JOIN FRECUENCIA_TCL F ON C.CODFRECUENCIA = F.CODFRECUENCIA  WHERE " +
					" C.CODCRONOGRAMAESTADO = " + Motor.Sql.Numero(CodEstado) +
					" AND C.CODNOVEDADTIPO = " +  Motor.Sql.Numero(CodNovedadTipo) +
					" AND " + Motor.Sql.Fecha(FechaOcurrencia) + " BETWEEN C.FECHAINI AND C.FECHAFIN" +
					" AND F.CODFRECUENCIA = " + Motor.Sql.Numero(CodFrecuencia);
			}
			else
				sql = " SELECT COUNT(*) FROM CRONOGRAMA_TH WHERE CODNOVEDADTIPO = "+ Motor.Sql.Numero(CodNovedadTipo) + 
					" AND CODCRONOGRAMAESTADO = " + Motor.Sql.Numero(CodEstado) +
					" AND " + Motor.Sql.Fecha(FechaOcurrencia) + " BETWEEN FECHAINI AND FECHAFIN ";

			return Convert.ToDecimal(Motor.LeerEscalar(sql)) > default(decimal);
		}

		public DateTime FrecuenciaFechaFin(decimal CodFrecuencia)
		{
			DateTime fechaini = DateTime.Parse(Motor.LeerEscalar(
				"FechaFin" 
				, "Frecuencia_TCL"
				, "CodFrecuencia = " + Motor.Sql.Numero(CodFrecuencia)
				, new DateTime(1900, 1, 1)).ToString());
			return fechaini;
		}

		/// <summary>
		/// Decides whether a novelty may be registered today. It returns false only when a schedule
		/// in state 1, which the messages call active, exists for the type but today is outside its
		/// range. Every other outcome returns true with an explanatory message.
		/// </summary>
		public EstadoCronograma CronogramaNovedad(enumNovedadTipo NovedadTipo, decimal? NumVinculacion = null, decimal? CodFrecuencia= null)
		{
			decimal estado = decimal.One;
			// When configuration 9100 is "N", the frequency filter is dropped from all three
			// queries below.
			if (Motor.LeerConfiguracion(9100, "N") == "N")
				CodFrecuencia = null;

			IDbCommand dcSql;
			// Configuration 1045 switches schedule checking on. When it is "N" the novelty is
			// allowed without reading any schedule.
			if (Motor.LeerConfiguracion(1045, "N") == "N")
				return new EstadoCronograma(true, "Configuracion Inactiva" + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));
			if (!AplicaCronogramaEnNovedad((decimal)NovedadTipo))
				return new EstadoCronograma(true, "Novedad no se le aplica cronograma" + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));
			
			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				object Cronograma;
				using (dcSql = Motor.CrearCommand(dcCon))
				{
					// The first query asks whether the type has any schedule at all. LeerEscalar
					// returns DBNull.Value when no row exists, and that is what the comparisons
					// below test.
					dcSql.CommandText = "SELECT 'X' FROM Cronograma_TH " + " WHERE CodNovedadTipo = " + Motor.CrearParam(dcSql, "CodNovedadTipo", (decimal)NovedadTipo);
					if (CodFrecuencia.HasValue)
						dcSql.CommandText += " AND CODFRECUENCIA = " + Motor.CrearParam(dcSql, "CodFrecuencia", CodFrecuencia);
					Cronograma = Motor.LeerEscalar(dcSql, DBNull.Value);
				}
				if (Cronograma == DBNull.Value)
					return new EstadoCronograma(true, "No existe un cronograma para este tipo de novedad. Tipo de Novedad: " + NovedadTipo.ToString() + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));

				dcSql.Dispose();
				using (dcSql = Motor.CrearCommand(dcCon))
				{
					// The second query narrows the check to schedules in state 1. If none exists,
					// the method still allows the novelty and explains why.
					dcSql.CommandText = "SELECT 'X' FROM Cronograma_TH " + 
						" WHERE CodNovedadTipo = " + Motor.CrearParam(dcSql, "CodNovedadTipo", (decimal)NovedadTipo) +
						" AND CodCronogramaEstado = " + Motor.CrearParam(dcSql, "CodCronogramaEstado", estado);
					if (CodFrecuencia.HasValue)
						dcSql.CommandText += " AND CODFRECUENCIA = " + Motor.CrearParam(dcSql, "CodFrecuencia", CodFrecuencia);

					Cronograma = Motor.LeerEscalar(dcSql, DBNull.Value);
				}
				if (Cronograma != DBNull.Value)
				{
					dcSql.Dispose();
					using (dcSql = Motor.CrearCommand(dcCon))
					{
						// The third query requires today's date to fall between FechaIni and
						// FechaFin of a state-1 schedule.
						dcSql.CommandText = "SELECT 'X' FROM Cronograma_TH" +
							" WHERE CodNovedadTipo = " + Motor.CrearParam(dcSql, "CodNovedadTipo", (decimal)NovedadTipo) +
							" AND " + Motor.Sql.Fecha(DateTime.Now) + " BETWEEN FechaIni AND FechaFin" +
							" AND CodCronogramaEstado = " + Motor.CrearParam(dcSql, "CodCronogramaEstado", estado);
						if (CodFrecuencia.HasValue)
							dcSql.CommandText += " AND CODFRECUENCIA = " + Motor.CrearParam(dcSql, "CodFrecuencia", CodFrecuencia);
						Cronograma = Motor.LeerEscalar(dcSql, DBNull.Value);
					}
					if (Cronograma == DBNull.Value)
						return new EstadoCronograma(false, "Se encuentra fuera del cronograma Activo para este tipo de novedad. Tipo de Novedad: " + NovedadTipo.ToString() + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));
					return new EstadoCronograma(true, string.Empty);
				}
				return new EstadoCronograma(true, "No se encuentra un cronograma Activo para este tipo de novedad. Tipo de Novedad: " + NovedadTipo.ToString() + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));
			}
		}

		/// <summary>
		/// Same three-step check as CronogramaNovedad, but against FechaOcurrencia and without any
		/// frequency filter. Here true means only that the date lies inside an active schedule;
		/// every early exit returns false.
		/// </summary>
		public EstadoCronograma FechaOcurrenciaDentroDeCronogramaNovedad(enumNovedadTipo NovedadTipo, DateTime FechaOcurrencia, decimal? NumVinculacion = null)
		{
			decimal dEstado = decimal.One;
			IDbCommand dcSql;
			if (Motor.LeerConfiguracion(1045, "N") == "N")
				return new EstadoCronograma(false, "Configuracion Inactiva" + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));
			if (!AplicaCronogramaEnNovedad((decimal)NovedadTipo))
				return new EstadoCronograma(false, "Novedad no se le aplica cronograma" + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));

			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				object Cronograma;
				using (dcSql = Motor.CrearCommand(dcCon))
				{
					dcSql.CommandText = "SELECT 'X' FROM Cronograma_TH " + " WHERE CodNovedadTipo = " + Motor.CrearParam(dcSql, "CodNovedadTipo", (decimal)NovedadTipo);
					Cronograma = Motor.LeerEscalar(dcSql, DBNull.Value);
				}
				if (Cronograma == DBNull.Value)
					return new EstadoCronograma(false, "No existe un cronograma para este tipo de novedad. Tipo de Novedad: " + NovedadTipo.ToString() + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));

				dcSql.Dispose();
				using (dcSql = Motor.CrearCommand(dcCon))
				{
					dcSql.CommandText = "SELECT 'X' FROM Cronograma_TH " +
										" WHERE CodNovedadTipo = " + Motor.CrearParam(dcSql, "CodNovedadTipo", (decimal)NovedadTipo) +
										" AND CodCronogramaEstado = " + Motor.CrearParam(dcSql, "CodCronogramaEstado", dEstado);
					Cronograma = Motor.LeerEscalar(dcSql, DBNull.Value);
				}
				if (Cronograma != DBNull.Value)
				{
					dcSql.Dispose();
					using (dcSql = Motor.CrearCommand(dcCon))
					{
						dcSql.CommandText = "SELECT FechaIni FROM Cronograma_TH" +
							" WHERE CodNovedadTipo = " + Motor.CrearParam(dcSql, "CodNovedadTipo", (decimal)NovedadTipo) +
							" AND " + Motor.Sql.Fecha(FechaOcurrencia) + " BETWEEN FechaIni AND FechaFin" +
							" AND CodCronogramaEstado = " + Motor.CrearParam(dcSql, "CodCronogramaEstado", dEstado);
						Cronograma = Motor.LeerEscalar(dcSql, DBNull.Value);
					}
					if (Cronograma == DBNull.Value)
						return new EstadoCronograma(false, "Se encuentra fuera del cronograma Activo para este tipo de novedad. Tipo de Novedad: " + NovedadTipo.ToString() + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));
					return new EstadoCronograma(true, "Se encuentra un cronograma Activo para este tipo de novedad. Tipo de Novedad: " + NovedadTipo.ToString() + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));
				}
				return new EstadoCronograma(false, "No se encuentra un cronograma Activo para este tipo de novedad. Tipo de Novedad: " + NovedadTipo.ToString() + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));
			}
		}

		/// <summary>
		/// Follows the same steps, but the last query looks for a state-1 schedule whose FechaIni
		/// is after FechaOcurrencia. True therefore means the occurrence comes before the schedule
		/// starts.
		/// </summary>
		public EstadoCronograma FechaOcurrenciaAntesDeCronogramaNovedad(enumNovedadTipo NovedadTipo, DateTime FechaOcurrencia, ref object _oValor, decimal? NumVinculacion = null)
		{
			decimal dEstado = decimal.One;
			IDbCommand dcSql;
			if (Motor.LeerConfiguracion(1045, "N") == "N")
				return new EstadoCronograma(false, "Configuracion Inactiva" + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));
			if (!AplicaCronogramaEnNovedad((decimal)NovedadTipo))
				return new EstadoCronograma(false, "Novedad no se le aplica cronograma" + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));

			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				object Cronograma;
				using (dcSql = Motor.CrearCommand(dcCon))
				{
					dcSql.CommandText = "SELECT 'X' FROM Cronograma_TH " + " WHERE CodNovedadTipo = " + Motor.CrearParam(dcSql, "CodNovedadTipo", (decimal)NovedadTipo);
					Cronograma = Motor.LeerEscalar(dcSql, DBNull.Value);
				}
				if (Cronograma == DBNull.Value)
					return new EstadoCronograma(false, "No existe un cronograma para este tipo de novedad. Tipo de Novedad: " + NovedadTipo.ToString() + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));

				dcSql.Dispose();
				using (dcSql = Motor.CrearCommand(dcCon))
				{
					dcSql.CommandText = "SELECT 'X' FROM Cronograma_TH " +
										" WHERE CodNovedadTipo = " + Motor.CrearParam(dcSql, "CodNovedadTipo", (decimal)NovedadTipo) +
										" AND CodCronogramaEstado = " + Motor.CrearParam(dcSql, "CodCronogramaEstado", dEstado);
					Cronograma = Motor.LeerEscalar(dcSql, DBNull.Value);
				}
				if (Cronograma != DBNull.Value)
				{
					dcSql.Dispose();
					using (dcSql = Motor.CrearCommand(dcCon))
					{
						dcSql.CommandText = "SELECT FechaIni FROM Cronograma_TH" +
							" WHERE CodNovedadTipo = " + Motor.CrearParam(dcSql, "CodNovedadTipo", (decimal)NovedadTipo) +
							" AND " + Motor.Sql.Fecha(FechaOcurrencia) + " < FechaIni" +
							" AND CodCronogramaEstado = " + Motor.CrearParam(dcSql, "CodCronogramaEstado", dEstado);
						// _oValor receives that schedule's FechaIni, or DBNull.Value when none
						// exists, so the caller can read the start date. It is set only when the
						// method reaches this step.
						Cronograma = Motor.LeerEscalar(dcSql, DBNull.Value);
						_oValor = Cronograma;
					}
					if (Cronograma == DBNull.Value)
						return new EstadoCronograma(false, "Se encuentra fuera del cronograma Activo para este tipo de novedad. Tipo de Novedad: " + NovedadTipo.ToString() + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));
					return new EstadoCronograma(true, "Se encuentra un cronograma Activo para este tipo de novedad. Tipo de Novedad: " + NovedadTipo.ToString() + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));
				}
				return new EstadoCronograma(false, "No se encuentra un cronograma Activo para este tipo de novedad. Tipo de Novedad: " + NovedadTipo.ToString() + (NumVinculacion.HasValue ? " Numero Numvinculacion: " + NumVinculacion.ToString() : string.Empty));
			}
		}

		/// <summary>
		/// Code of the state-1 schedule for a novelty type. The default 0 is returned when none
		/// exists.
		/// </summary>
		public decimal ObtenerCodCronogramaActivo(decimal CodNovedadTipo)
		{
			IDbCommand dcSql;
			decimal CodCronograma;
			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				using (dcSql = Motor.CrearCommand(dcCon))
				{
					dcSql.CommandText = "SELECT CodCronograma FROM Cronograma_TH " + 
						" WHERE CodNovedadTipo = " + Motor.CrearParam(dcSql, "CodNovedadTipo", CodNovedadTipo) +
						" AND CodCronogramaEstado = " + Motor.CrearParam(dcSql, "CodCronogramaEstado", decimal.One);
					CodCronograma = decimal.Parse(Motor.LeerEscalar(dcSql, 0).ToString());
				}
			}
			return CodCronograma;
		}

		/// <summary>
		/// Reads the AplicaCronograma flag. Only "S" enables schedule checks, and a missing type
		/// counts as "N".
		/// </summary>
		public bool AplicaCronogramaEnNovedad(decimal CodNovedadTipo)
		{
			var valor = Motor.LeerEscalar("AplicaCronograma", "NovedadTipo_TH", "CodNovedadTipo = " + Motor.Sql.Numero(CodNovedadTipo), "N").ToString();
			
			if (valor == "S")
				return true;
			return false;
		}

		/// <summary>
		/// Throws ApplicationException unless some detail row with TIPOREG 2 for the engagement has
		/// a frequency whose FechaIni–FechaFin range includes Fecha. It returns nothing on success.
		/// </summary>
		public void ValidarFechaconFrecuencia(decimal NumVinculacion, DateTime Fecha)
		{
			IDbCommand dcSql;
			object oValor;
			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				using (dcSql = Motor.CrearCommand(dcCon))
				{
					dcSql.CommandText = "SELECT 'X' FROM VINCULACIONDET_TPP VD, FRECUENCIA_TCL F WHERE F.CODFRECUENCIA = VD.CODFRECUENCIA " +
						" AND VD.TIPOREG = 2 AND " +
						Motor.Sql.Fecha(Fecha) +
						" BETWEEN F.FechaIni AND F.FechaFin" +
						" AND NumVinculacion = " + NumVinculacion.ToString();
					oValor = Motor.LeerEscalar(dcSql, DBNull.Value);
				}
			}
			if (oValor == DBNull.Value)
				throw (new ApplicationException("La fecha de aprobación se encuentra fuera de las fechas de frecuencia de pago."));
		}

		/// <summary>
		/// Frequency code of the TIPOREG 2 detail row, for an engagement whose CODVACACIONESMETODO
		/// is 2 and CODVINCULACIONESTADO is 1. It gives 0 when no such row exists.
		/// </summary>
		public decimal FrecuenciaDetalle(decimal NumVinculacion)
		{
			IDbCommand dcSql;
			decimal CodFrecuencia;
			CodFrecuencia = default;
			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				using (dcSql = Motor.CrearCommand(dcCon))
				{
					dcSql.CommandText = $@"SELECT VD.CODFRECUENCIA
                                          FROM VINCULACION_TPP V 
                                            INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                           WHERE
                                           TIPOREG = 2 AND 
                                            V.CODVACACIONESMETODO = 2 AND 
                                            V.CODVINCULACIONESTADO = 1 AND
                                            VD.NUMVINCULACION = {Motor.CrearParam(dcSql, "Numvinculacion", NumVinculacion)}";
					CodFrecuencia = System.Convert.ToDecimal(Motor.LeerEscalar(dcSql, 0));
				}

				return CodFrecuencia;
			}
		}

		/// <summary>
		/// Static so it can be called with any Motor without creating an instance. It inserts the
		/// error row and then records a text summary through Motor.Auditoria.Pista.
		/// </summary>
		public static void InsertarMensajeError(Motor Motor, decimal CodMensajeError, string MensajeError, string CodModulo, string Formulario)
		{
			IDbCommand dcIns;
			string log;
			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				using (dcIns = Motor.CrearCommand(dcCon))
				{
					dcIns.CommandText = "INSERT INTO MensajeError_TH(CodMensajeError, Usuario, MensajeError, CodConexion, CodModulo, Formulario) VALUES(" +
						Motor.CrearParam(dcIns, "CodMensajeError") + "," +
						Motor.CrearParam(dcIns, "Usuario") + "," +
						Motor.CrearParam(dcIns, "MensajeError") + "," +
						Motor.CrearParam(dcIns, "CodConexion") + "," +
						Motor.CrearParam(dcIns, "CodModulo") + "," +
						Motor.CrearParam(dcIns, "Formulario") + ")";
					// The summary is built before the insert and is written to the audit trail
					// only after EjecutarNoQuery succeeds.
					log = " CodMensajeError = " + CodMensajeError.ToString() +
					" Usuario = " + Motor.Certificado.Usuario +
					" MensajeError = " + MensajeError +
					" CodConexion = " + Motor.Certificado.UsuarioBD +
					" CodModulo = " + CodModulo +
					" Formulario = " + Formulario;
					Motor.ValorParam(dcIns, "CodMensajeError", CodMensajeError);
					Motor.ValorParam(dcIns, "Usuario", Motor.Certificado.Usuario);
					Motor.ValorParam(dcIns, "MensajeError", MensajeError);
					Motor.ValorParam(dcIns, "CodConexion", Motor.Certificado.Entidad);
					Motor.ValorParam(dcIns, "CodModulo", CodModulo);
					Motor.ValorParam(dcIns, "Formulario", Formulario);
					Motor.EjecutarNoQuery(dcIns);
					Motor.Auditoria.Pista("AH", "InsertarMensajeError", "I", log);
				}
			}
		}

		/// <summary>
		/// Counts dates in the range whose day of month equals dia and whose calendar status
		/// matches habil. For example, Jan 1 to Mar 31 with dia 15 checks Jan 15, Feb 15 and Mar
		/// 15. A dia of 31 never matches in February.
		/// </summary>
		public int CantidadDia(int codCalendario, DateTime fechaIni, DateTime fechaFin, int dia, bool habil)
		{
			// A reversed range gives 0 instead of looping.
			if (fechaIni > fechaFin)
				return 0;
			DateTime fecha = fechaIni;
			int cantidad = 0;
			for (; fecha <= fechaFin; fecha = fecha.AddDays(1))
			{
				if (habil == true)
				{
					// The day-of-month test comes first, so EsNoHabil only queries the database
					// for dates that could count.
					if (fecha.Day == dia && !EsNoHabil(codCalendario, fecha))
						cantidad++;
				}
				else
				{
					if (fecha.Day == dia && EsNoHabil(codCalendario, fecha))
						cantidad++;
				}
			}
			return cantidad;
		}

		/// <summary>
		/// Converts an identification into an employee code. "D" searches by document number, "A"
		/// searches by alternate code, and "C" means the input already is the code, so it is
		/// returned without a query.
		/// </summary>
		public string IdentificarEmpleado(string Identificacion, string Metodo)
		{
			string Columna;
			switch (Metodo)
			{
				case "D":
					Columna = "NUMDOCUMENTO";
					break;
				case "A":
					Columna = "CODALTERNO";
					break;
				case "C":
					return Identificacion;
				default:
					throw (new ApplicationException("Metodo de Identificación No valido: " + Metodo));
			}
			IDbCommand dcSel;
			object Valor;
			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				dcCon.Open();
				// The command is created without a connection, and the open connection is assigned
				// just before ExecuteScalar.
				using (dcSel = Motor.CrearCommand())
				{
					dcSel.CommandText = "Select CodEmpleado from Empleado_TPP " + " WHERE " + Columna + " = " + Motor.CrearParam(dcSel, "Identificacion");
					Motor.ValorParam(dcSel, "Identificacion", Identificacion);
					dcSel.Connection = dcCon;
					Valor = dcSel.ExecuteScalar();
					// ExecuteScalar gives null when no employee matches, which becomes "". A
					// database NULL also becomes "" through DBNull.ToString.
					if (Valor != null)
					{
						return Valor.ToString();
					}
					return "";
				}
			}
		}

        /// <summary>
        /// Produces runnable SQL for an Entity Framework query by reaching the inner ObjectQuery
        /// through reflection, taking its trace SQL, and replacing each parameter placeholder with
        /// a literal formatted by Motor.Sql. The query passed in has to be a DbQuery&lt;T&gt;, or
        /// the cast throws.
        /// </summary>
        public string ObtenerQueryParaExportar<T>(IQueryable<T> query)
        {
			string sqlQuery = query.ToString();
			var entityQuery = (DbQuery<T>)query;
			var internalQueryProperty = entityQuery.GetType().GetProperty("InternalQuery", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
			var internalQuery = internalQueryProperty.GetValue(entityQuery, null);
			var objectQueryProperty = internalQuery.GetType().GetProperty("ObjectQuery", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
			var objectQuery = (ObjectQuery<T>)objectQueryProperty.GetValue(internalQuery, null);
			sqlQuery = objectQuery.ToTraceString();
			if (objectQuery.Parameters != null && objectQuery.Parameters.Any())
			{
				// Names are replaced in descending order so that a longer name such as p__linq__10
				// is substituted before p__linq__1. Otherwise the shorter name would match inside
				// the longer one.
				foreach (var parameter in objectQuery.Parameters.OrderByDescending(x => x.Name))
				{
					// The type is matched by a substring of its full name, so nullable forms such
					// as Nullable<Decimal> are also caught. Booleans become 0 or 1, and any
					// unmatched type falls back to numeric formatting.
					if (parameter.Value == null)
						sqlQuery = sqlQuery.Replace(Motor.NombreParam(parameter.Name), "NULL");
					else if (parameter.ParameterType.FullName.ToUpperInvariant().Contains("DECIMAL"))
						sqlQuery = sqlQuery.Replace(Motor.NombreParam(parameter.Name), Motor.Sql.Numero((parameter.Value).ToString()));
					else if (parameter.ParameterType.FullName.ToUpperInvariant().Contains("DATETIME"))
						sqlQuery = sqlQuery.Replace(Motor.NombreParam(parameter.Name), Motor.Sql.Fecha((parameter.Value).ToString()));
					else if (parameter.ParameterType.FullName.ToUpperInvariant().Contains("STRING"))
						sqlQuery = sqlQuery.Replace(Motor.NombreParam(parameter.Name), Motor.Sql.Cadena((parameter.Value).ToString()));
					else if (parameter.ParameterType.FullName.ToUpperInvariant().Contains("BOOLEAN"))
						sqlQuery = sqlQuery.Replace(Motor.NombreParam(parameter.Name), Motor.Sql.Numero((Convert.ToInt32(parameter.Value)).ToString()));
					else if (parameter.ParameterType.FullName.ToUpperInvariant().Contains("GUID"))
						sqlQuery = sqlQuery.Replace(Motor.NombreParam(parameter.Name), Motor.Sql.Cadena((parameter.Value).ToString()));
					else
						sqlQuery = sqlQuery.Replace(Motor.NombreParam(parameter.Name), Motor.Sql.Numero((parameter.Value).ToString()));
				}
			}
			return sqlQuery;
		}

        /// <summary>
        /// Same literal substitution for plain SQL and ADO.NET parameters. Each list item must be
        /// an IDbDataParameter, and the type is taken from the runtime value rather than a declared
        /// parameter type.
        /// </summary>
        public string ObtenerQueryParaExportar(string sqlQuery, List<object> parametros)        
		{           
			if (parametros != null && parametros.Any())
			{
				// The list is walked from last to first, so when names were added in increasing
				// order, such as @p1 before @p10, the longer name is replaced first. Unlike the
				// generic overload, ParameterName is used as the search text directly.
				int i = parametros.Count() - 1;
				for (; !(i < 0); i--)
				{
					var parameter = (IDbDataParameter)parametros[i];
					// A DBNull value is treated the same as null and becomes the NULL keyword.
					if (parameter.Value == null || parameter.Value is DBNull)
						sqlQuery = sqlQuery.Replace(parameter.ParameterName, "NULL");
					else if (parameter.Value.GetType().FullName.ToUpperInvariant().Contains("DECIMAL"))
						sqlQuery = sqlQuery.Replace(parameter.ParameterName, Motor.Sql.Numero((parameter.Value).ToString()));
					else if (parameter.Value.GetType().FullName.ToUpperInvariant().Contains("DATETIME"))
						sqlQuery = sqlQuery.Replace(parameter.ParameterName, Motor.Sql.Fecha((parameter.Value).ToString()));
					else if (parameter.Value.GetType().FullName.ToUpperInvariant().Contains("STRING"))
						sqlQuery = sqlQuery.Replace(parameter.ParameterName, Motor.Sql.Cadena((parameter.Value).ToString()));
					else if (parameter.Value.GetType().FullName.ToUpperInvariant().Contains("BOOLEAN"))
						sqlQuery = sqlQuery.Replace(parameter.ParameterName, Motor.Sql.Numero((Convert.ToInt32(parameter.Value)).ToString()));
					else if (parameter.Value is Guid)
						sqlQuery = sqlQuery.Replace(parameter.ParameterName, Motor.Sql.Cadena((parameter.Value).ToString()));
					else
						sqlQuery = sqlQuery.Replace(parameter.ParameterName, Motor.Sql.Numero((parameter.Value).ToString()));
				}
			}
			return sqlQuery;
		}

		/// <summary>
		/// Reads the entity abbreviation for a connection code. It throws ApplicationException when
		/// the row is missing or the value is blank, because the default "" fails the whitespace
		/// check.
		/// </summary>
		public string ObtenerSiglaEntidadActual(string codConexion)
		{
			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				using (IDbCommand dcSel = Motor.CrearCommand(dcCon))
				{
					dcSel.CommandText = "SELECT SIGLA FROM ENTIDAD_TH WHERE CODCONEXION = " + Motor.CrearParam(dcSel, "codConexion", codConexion);
					string sigla = Motor.LeerEscalar(dcSel, "").ToString();
					if (string.IsNullOrWhiteSpace(sigla))
						throw new ApplicationException("No se encontró la sigla de la entidad actual");
					return sigla;
				}
			}
		}

		/// <summary>
		/// Decrements the stored counter for the sequence code by one. If no row matches the code,
		/// nothing changes and no error is raised.
		/// </summary>
		public void ReversarSecuencia(string codSecuencia)
		{
			using (IDbConnection dcCon = Motor.CrearConnection())
			{
				using (IDbCommand dcUpd = Motor.CrearCommand(dcCon))
				{
					dcUpd.CommandText = "UPDATE SECUENCIA_TH SET SECUENCIA = SECUENCIA - 1 WHERE CODSECUENCIA = " + Motor.CrearParam(dcUpd, "codSecuencia", codSecuencia);
					Motor.EjecutarNoQuery(dcUpd);
				}
			}
		}
	}
}
