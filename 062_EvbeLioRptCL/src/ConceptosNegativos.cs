/*
 * Writes a semicolon-separated file for one payroll and one exact cost centre, listing each
 * payroll concept whose value is negative, under a line of column names, and stores it for a
 * report request. Inicializar deserializes the parameter XML into a PeticionReporte. Ejecutar
 * reads the payroll (parameter 0) and the cost centre (parameter 1) from that object.
 * PrepararSentencia builds and binds the query on the command that Ejecutar opens. Request states
 * are updated through PeticionBD at start, at finish and on error.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using System.Xml;
using System.Data;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
// using EVROLIN.HG.Comun.Excepcion; (no part declares this namespace)

namespace EvbeLio.Rpt.CL
{
    public class ConceptosNegativos : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        /// <summary>
        /// Set only by Inicializar. Ejecutar reads it first, so running Ejecutar without
        /// Inicializar ends in the catch with an Error state.
        /// </summary>
        PeticionReporte oPeticionReporte;
        UtilHG Funcion;
        UtilRptBD Util = null;

        string sParamXML = "";
        long CodPeticion = 0;
        bool bCterEspeciales = false;
        bool bArchivoBase = false;
        string sReemplazo = "";
        /// <summary>
        /// One separator shared by the header and the data lines.
        /// </summary>
        string sSeparador = ";";

        public ConceptosNegativos(Motor MotorBD)
            : base(MotorBD) 
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Every column name, including the last, is followed by the separator, giving
        /// 'DOCUMENTO;NOMBRES;CODCONCEPTO;CONCEPTO;VALOR;' to match the data lines.
        /// </summary>
        private string ConstruirEncabezado()
        {
            string sEncabezado = "";
            sEncabezado = "DOCUMENTO" + sSeparador;
            sEncabezado = sEncabezado + "NOMBRES" + sSeparador;
            sEncabezado = sEncabezado + "CODCONCEPTO" + sSeparador;
            sEncabezado = sEncabezado + "CONCEPTO" + sSeparador;
            sEncabezado = sEncabezado + "VALOR" + sSeparador;

            return sEncabezado;
        }

        /// <summary>
        /// Declares both parameters by name while building the text, then binds them. The cost
        /// centre is compared with =, not as a pattern, and only rows with VALOR below zero are
        /// returned.
        /// </summary>
        private void PrepararSentencia(IDbCommand dcSel, string centroCosto, string codNomina)
        {
            dcSel.CommandText = @"SELECT
            E.NUMDOCUMENTO DOCUMENTO,
            E.EMPLEADO NOMBRES,
            L.CODCONCEPTO,
            C.CONCEPTO,
            L.VALOR
            FROM LIQUIDACIONBASE_TCL LB
            INNER JOIN LIQUIDACION_TCL L ON LB.NUMVINCULACION = L.NUMVINCULACION AND LB.CODNOMINA = L.CODNOMINA
            INNER JOIN VINCULACION_TPP V ON LB.NUMVINCULACION = V.NUMVINCULACION
            INNER JOIN VINCULACIONDET_TPP VD ON LB.NUMVINCULACION = VD.NUMVINCULACION AND LB.VINCULACIONDET = VD.VINCULACIONDET
            INNER JOIN EMPLEADO_VIPP E ON V.CODEMPLEADO = E.CODEMPLEADO
            INNER JOIN CONCEPTO_TCL C ON L.CODCONCEPTO = C.CODCONCEPTO
            WHERE LB.CODNOMINA = " + Motor.CrearParam(dcSel, "CodNomina") + @" AND VD.CODCENTROCOSTO = " + Motor.CrearParam(dcSel, "CodCentroCosto") + @" AND L.VALOR < 0";

                    Motor.ValorParam(dcSel, "CodNomina", codNomina);
                    Motor.ValorParam(dcSel, "CodCentroCosto", centroCosto);
        }

        public void Ejecutar()
        {
            string sNombreForma = "ConceptosNegativos";
            string sNombreArchivoSalida = "ConceptosNegativos";
            string sFormatoFecha = "dd/MM/yyyy";
            decimal dFilas = 0;
            try
            {
                // Both values are read before the connection opens, so a parameter problem fails
                // before any file is started.
                string CentroCosto = oPeticionReporte.ResultadoParametro(1).ToString();
                string CodNomina = oPeticionReporte.ResultadoParametro(0).ToString();
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sNombreForma, sNombreArchivoSalida, bArchivoBase);
                    StringBuilder sbSQL = new StringBuilder();
                    string sEncabezado = "";

                    // The header is written first, under the same replacement option as the rows,
                    // so it appears even when no row matches.
                    sEncabezado = ConstruirEncabezado();
                    sbSQL.Append(sEncabezado);
                    if (bCterEspeciales) sbSQL = prcHerramientas.ReemplazarCaracteresEspeciales(sbSQL);
                    prcHerramientas.EscribirLinea(sbSQL, true, false, 0);
                    using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
                    {
                        PrepararSentencia(dcSel, CentroCosto, CodNomina);

                        using (IDataReader idrDatos = dcSel.ExecuteReader())
                        {
                            long lHaber = 0;
                            // No per-row state updates here. Each line also ends with a separator,
                            // for example '...;-1500;' for a value of -1500.
                            while (idrDatos.Read())
                            {
                                sbSQL.Clear();
                                sbSQL.Append(idrDatos.GetValue(0).ToString() + sSeparador);
                                sbSQL.Append(idrDatos.GetValue(1).ToString() + sSeparador);
                                sbSQL.Append(idrDatos.GetValue(2).ToString() + sSeparador);
                                sbSQL.Append(idrDatos.GetValue(3).ToString() + sSeparador);
                                sbSQL.Append(idrDatos.GetValue(4).ToString() + sSeparador);
                                if (bCterEspeciales) sbSQL = prcHerramientas.ReemplazarCaracteresEspeciales(sbSQL);
                                prcHerramientas.EscribirLinea(sbSQL, true, false, 0);
                            }
                            
                        }

                        // The closing sequence runs inside the command's using block: state,
                        // finish the file, state, insert it as txt, then Terminado.
                        bdPeticion.CambiarEstado(CodPeticion,
                            enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                        prcHerramientas.TerminarGeneracionArchivo();

                        bdPeticion.CambiarEstado(CodPeticion,
                            enumPeticionEstado.Proceso, "Inserta Archivo");

                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt", null);

                        bdPeticion.CambiarEstado(CodPeticion,
                            enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and the request is set to Error with the exception text.
                UtilHG.EventoCatch(ex);

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion,
                enumPeticionEstado.Proceso, "Iniciando...");
            // Deserialization happens after the state is set to Proceso. Inicializar has no catch,
            // so a failure here goes straight to the caller.
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
        }
    }
}
