/*
 * Stores records in archivoscargados_tbs and works out the next CodArchivo to use, going through
 * the Motor engine for the connection, commands, adapters, permissions and audit. The constructor
 * opens one connection handle and prepares the parameterised insert once. Insertar then only sets
 * its parameters, checks the "I" permission on ArchivoBS, runs the insert and logs an audit trail.
 * GetCodArchivo reads max(CodArchivo)+1 into the public dsFiltro and falls back to 1.
 */
using EVROLIN.HG.BD;
using System;
using System.Linq;
using System.Data;
using System.Diagnostics;

namespace EvbeLio.BS.BD
{
    public class ArchivosCargadosBD : BaseBD
    {
        ArchivosCargadosDs ArchivosDS;
        IDbConnection cnBD;
        IDbCommand dcIns, dcUpd, dcDel, dcSel;
        IDbDataAdapter daDatos, daFiltro;

        public DataSet dsFiltro;
        int rt = 0, CoArchivo=0;

        public ArchivosCargadosBD(Motor MotorBD) : base(MotorBD)
        {
            ArchivosDS = new ArchivosCargadosDs();
            cnBD = Motor.CrearConnection();

            dcIns = Motor.CrearCommand(cnBD); dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD); dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

            // Parameter placeholders come from CrearParam, so the SQL holds no literal values.
            // FechaProcesamiento is bound as DbType.Date.
            dcIns.CommandText = " insert into archivoscargados_tbs (CodArchivo,CodTipo,Nombre,Ruta,FechaProcesamiento) " +
                    " values (" + Motor.CrearParam(dcIns, "CodArchivo") + "," + Motor.CrearParam(dcIns, "CodTipo") +
                              "," + Motor.CrearParam(dcIns, "Nombre") + "," + Motor.CrearParam(dcIns, "Ruta") +
                              "," + Motor.CrearParam(dcIns, "FechaProcesamiento", DbType.Date, 0) + ")";
        }
        public DataTable DataSource
        {
            get { return ArchivosDS.Tables["ArchivosCargados"]; }
        }
        /// <summary>
        /// Returns the affected-row count from EjecutarNoQuery. Any exception, including a denied
        /// permission, is written to debug output and gives 0.
        /// </summary>
        public int Insertar(decimal CodArchivo, decimal CodTipo, string Nombre, string Ruta, DateTime FechaProcesamiento)
        {
            try
            {
                // Audit text joins Nombre, Ruta and the short date with no separators between
                // them.
                string datos = CodArchivo.ToString() + " " + Nombre + Ruta + FechaProcesamiento.ToShortDateString().ToString();
                Motor.Seguridad.Permiso("ArchivoBS", "I");
                Motor.ValorParam(dcIns, "CodArchivo", CodArchivo);
                Motor.ValorParam(dcIns, "CodTipo", CodTipo);
                Motor.ValorParam(dcIns, "Nombre", Nombre);
                Motor.ValorParam(dcIns, "Ruta", Ruta);
                Motor.ValorParam(dcIns, "FechaProcesamiento", FechaProcesamiento);
                rt = Motor.EjecutarNoQuery(dcIns);
                // The audit entry is written only after the insert has run without throwing.
                Motor.Auditoria.Pista("BS", "ArchivoBS", "I", datos);
            }
            catch (Exception ex) { Debug.WriteLine(ex.ToString()); rt = 0; }
            return rt;
        }
        /// <summary>
        /// Example: if the largest stored code is 7, the method returns 8.
        /// </summary>
        public int GetCodArchivo()
        {
            try
            {
                dsFiltro = new DataSet();
                string sel = " select  max(CodArchivo)+1 from archivoscargados_tbs";
                // This reuses the shared dcSel command, replacing its text on every call.
                dcSel.CommandText = sel;
                daFiltro = Motor.CrearDataAdapter(dcSel);
                Motor.CargarDatos(dsFiltro, daFiltro, "Codigo");
                if (dsFiltro.Tables[0].Rows.Count == 1)
                {
                    // An empty table makes max() return DBNull, whose text is "", so the first
                    // code becomes 1.
                    if (dsFiltro.Tables[0].Rows[0][0].ToString() == "" || dsFiltro.Tables[0].Rows[0][0].ToString() == null
                        || dsFiltro.Tables[0].Rows[0][0].ToString() == "0")
                    {
                        CoArchivo = 1;
                    }
                    else { CoArchivo = int.Parse(dsFiltro.Tables[0].Rows[0][0].ToString()); }
                    if (CoArchivo == 0) { CoArchivo = 1; }
                }
                else { CoArchivo = 1; }

            }
            catch (Exception ex) { Debug.WriteLine(ex.ToString()); }
            return CoArchivo;
        }
    }
}
