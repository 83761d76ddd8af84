/*
 * Imports one delimited record of an employee fund affiliation. Procesar deserializes the
 * parameter XML, splits the record on its separator and checks the field count against the Columna
 * nodes of the structure XML. For action "I" with option bit 1 set, it converts each field through
 * ValidarxEstrucXML2 and hands the first six values to InsertarFondoxEmpleados. That method checks
 * employee, fund and fund type in the database, requires both dates, checks the type/fund pair and
 * then inserts along one of three paths chosen by a parameter row and the novelty type.
 * ValidarTransaccion is a separate entry point that remembers the last employee code across calls
 * in sFlagCodEmpleado.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Xml;
using EvbeLio.PP.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Proceso;


namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Runs on the Motor held by BasePrc; every database object created below is built on that same
    /// Motor.
    /// </summary>
    public class ImportarFondosEmpleados : BasePrc, IArchivoImportacion
    {
        /// <summary>
        /// Created in the constructor and released in Dispose; InsertarFondoxEmpleados opens its
        /// own short-lived FondoXEmpleadoBD instances in using blocks for each check.
        /// </summary>
        private FondoXEmpleadoBD bdFondoEmpl;
        /// <summary>
        /// Instance helper needed for ValidarxEstrucXML2; the EsNumero checks are static and are
        /// called on the type directly.
        /// </summary>
        private EVROLIN.HG.Comun.Validar Herramientas;
        /// <summary>
        /// Last employee code seen by ValidarTransaccion; it starts as "Initial", so the first call
        /// cannot match a numeric employee code.
        /// </summary>
        public string sFlagCodEmpleado = "Initial";

        public ImportarFondosEmpleados(Motor MotorBD)
            : base(MotorBD)
        {
            this.bdFondoEmpl = new FondoXEmpleadoBD(MotorBD);
            this.Herramientas = new EVROLIN.HG.Comun.Validar();
        }

        /// <summary>
        /// Disposes the owned BD object only on explicit disposal, but clears the reference on both
        /// paths before BasePrc finishes its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdFondoEmpl.Dispose();
            }
            bdFondoEmpl = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every action passes the structure checks first; only "I" writes anything, while "U",
        /// "D", "E" and unknown actions return without changes.
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {

            int ivUBound;
            int ivReg = 0;


            ParamProcesar gobjParametro = (ParamProcesar)EVROLIN.HG.Comun.Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            object[] gobjReg;
            // char.Parse requires Separador to be exactly one character, otherwise it throws. A
            // record such as "10;3;1;..." with ";" yields one array element per field, in record
            // order.
            object[] gobjDato = gobjParametro.Registro.Split(char.Parse(gobjParametro.Separador));
            gobjReg = new object[gobjDato.Length];


            #region [ Valida Contenido del Registro y Estructura XML ] ...
            // When the separator never occurs, Split returns the whole record as a single element
            // with upper bound 0, so a wrong separator is rejected here before the structure is
            // read.
            ivUBound = gobjDato.GetUpperBound(0);
            if (ivUBound == 0)
                throw new System.ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            xdoc.LoadXml(gobjParametro.EstructuraXML);
            // The structure XML must contain an Estructura element; its Columna children define
            // the expected fields, one per column, in the same order as the record.
            System.Xml.XmlNode root = xdoc.GetElementsByTagName("Estructura")[0];
            System.Xml.XmlNodeList xnl = root.SelectNodes("Columna");

            // Si No Corresponde Datos con Estructura
            if (gobjDato.Length != xnl.Count)
                throw new System.ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", xnl.Count, gobjDato.Length));

            #endregion

            switch (gobjParametro.Accion)
            {
                #region [ Insertar ]
                // Bit 1 of Opciones enables inserts. Opciones 3 gives 3 & 1 = 1 and proceeds;
                // Opciones 2 gives 0, and the record is skipped without an error.
                case "I":
                    // Valida Opción 
                    if ((gobjParametro.Opciones & 1) != 1)
                        break;

                    // Convierte y Valida Datos según Estructura XML
                    for (ivReg = 0; ivReg < gobjDato.Length; ivReg++)
                    {
                        // Each field is converted against its own column definition, selected by
                        // index ivReg. The call below passes positions 0 to 5 as employee, fund,
                        // fund type, affiliation date, effective date and novelty type, so the
                        // column order in the structure must match.
                        gobjReg[ivReg] = Herramientas.ValidarxEstrucXML2(gobjParametro.EstructuraXML, ivReg, gobjDato[ivReg].ToString(), "");
                    }
                    
                    // Insertar
                    InsertarFondoxEmpleados(gobjReg[0], gobjReg[1], gobjReg[2], gobjReg[3], gobjReg[4], gobjReg[5]); 

                    break;
                #endregion
                #region [ Modificar ]
                case "U":
                    break;
                #endregion
                #region [ Eliminar ]
                case "D":
                    break;
                #endregion
                #region [ Limpiar ]
                case "E":
                    break;
                #endregion
                default: break;
                
            }
        }

        /// <summary>
        /// Opens a transaction on Motor unless the provider is ODBC. It then rejects a record whose
        /// employee equals the one from the previous call when FlagTransaccion is false, so an
        /// earlier failure blocks that employee's later records. The current code is stored only
        /// after that check.
        /// </summary>
        public void ValidarTransaccion(string CodEmpleado, bool FlagTransaccion)
        {
            if (!(Motor.Certificado.ProveedorBD == EnumProveedorBD.Odbc))
                Motor.BeginTransaction();

            if (this.sFlagCodEmpleado == CodEmpleado && !FlagTransaccion)
                throw new System.ApplicationException("Rechazo. Por Registros Anteriores con error del Mismo Empleado");

            if (this.sFlagCodEmpleado != CodEmpleado)
                FlagTransaccion = true;

            this.sFlagCodEmpleado = CodEmpleado;
        }

        /// <summary>
        /// Checks each raw field in a fixed order and throws ApplicationException with a Spanish
        /// message at the first failure, so nothing is written unless every check passes. The
        /// decimal locals keep 0 only until their own check succeeds.
        /// </summary>
        public void InsertarFondoxEmpleados(object oCodEmpleado , object oCodFondo , object oCodFondoTipo , 
                                            object oFechaAfiliacion , object oFechaEfectiva , object oNovedadTipo)
        {
            decimal decCodEmpleado = 0;
            decimal decCodFondo = 0;
            decimal decCodFondoTipo = 0;
            decimal Novedadtipo = 0;
            DateTime dtFechaAfiliacion ;
            DateTime dtFechaEfectiva;

		    #region [ Validacion Empleado ] ...

			// null and DBNull both count as missing. A present code must exist in the database and
			// pass EsNumero before it is stored in decCodEmpleado.
			if (oCodEmpleado != null && oCodEmpleado != DBNull.Value)
            {
                using (EvbeLio.PP.BD.FondoXEmpleadoBD bdEmpleado = new FondoXEmpleadoBD(Motor))
                {
                    bool existeEmpleado = bdEmpleado.ValidarExistenciaEmpleados(System.Convert.ToDecimal(oCodEmpleado));
                    if (existeEmpleado)
                    {
                        if (!EVROLIN.HG.Comun.Validar.EsNumero(oCodEmpleado.ToString()))
                        {
                            throw new System.ApplicationException("El codigo del empleado debe ser numerico.");
                        }
                        decCodEmpleado = System.Convert.ToDecimal(oCodEmpleado);
                    }
                    else
                    {
                        throw new System.ApplicationException("El empleado no existe.");
                    }
                }
            }
            else
                throw new System.ApplicationException("El codigo del empleado es obligatorio.");
	 	    #endregion

		    #region [ Validacion Codigo del Fondo ] ...
                        // The fund code follows the same pattern: it is required, is looked up
                        // with ValidarExistenciaCodFondo, and is then kept for the relation check
                        // and the insert.
                        if (oCodFondo != null && oCodFondo != DBNull.Value)
                        {
                            using (EvbeLio.PP.BD.FondoXEmpleadoBD bdEmpleado = new FondoXEmpleadoBD(Motor))
                            {
                                bool existeCodFondo = bdEmpleado.ValidarExistenciaCodFondo(System.Convert.ToDecimal(oCodFondo));
                                if (existeCodFondo)
                                {
                                    if (!EVROLIN.HG.Comun.Validar.EsNumero(oCodFondo.ToString()))
                                    {
                                        throw new System.ApplicationException("El codigo del Fondo debe ser numerico.");
                                    }
                                    decCodFondo = System.Convert.ToDecimal(oCodFondo);
                                }
                                else
                                {
                                    throw new System.ApplicationException("El codigo del fondo no existe.");
                                }
                            }
                        }
                        else
                            throw new System.ApplicationException("El codigo del fondo es obligatorio.");
		    #endregion


		    #region [ Validacion Codigo del Fondo tipo] ...
      			        // The fund type follows the same pattern; decCodFondoTipo feeds the
      			        // relation check, the duplicate count of novelty 0 and the
      			        // previous-affiliation lookup of novelty 1.
      			        if (oCodFondoTipo != null && oCodFondoTipo != DBNull.Value)
                        {
                            using (EvbeLio.PP.BD.FondoXEmpleadoBD bdEmpleado = new FondoXEmpleadoBD(Motor))
                            {
                                bool existeCodFondoTipo = bdEmpleado.ValidarExistenciaCodFondoTipo(System.Convert.ToDecimal(oCodFondoTipo));
                                if (existeCodFondoTipo)
                                {
                                    if (!EVROLIN.HG.Comun.Validar.EsNumero(oCodFondoTipo.ToString()))
                                    {
                                        throw new System.ApplicationException("El codigo codfondotipo debe ser numerico.");
                                    }
                                    decCodFondoTipo  = System.Convert.ToDecimal(oCodFondoTipo);
                                }
                                else
                                {
                                    throw new System.ApplicationException("El codigo codfondotipo no existe.");
                                }
                            }
                        }
                        else
                            throw new System.ApplicationException("El codigo codfondotipo es obligatorio.");
		    #endregion

            #region [ Validacion Fecha Afiliacion ] ...

            if (oFechaAfiliacion != null && oFechaAfiliacion != DBNull.Value)
            {
                // When the field is a string, Convert.ToDateTime parses it with the current
                // culture, so the accepted layout depends on the running thread.
                dtFechaAfiliacion = (System.DateTime)System.Convert.ToDateTime(oFechaAfiliacion);
            }
            else
                throw new System.ApplicationException("La fecha de afiliacion es obligatoria.");

            // End date for a previous affiliation, one day before the new one. An affiliation on
            // the 10th gives the 9th, and one on the 1st gives the last day of the month before.
            // Only novelty 1 uses it.
            DateTime dtFechaFinAfi = dtFechaAfiliacion.AddDays(-1);
#endregion

		    #region [ Validacion Fecha Efectiva ] ...

			if (oFechaEfectiva != null && oFechaEfectiva != DBNull.Value)
            {
                dtFechaEfectiva = (System.DateTime)System.Convert.ToDateTime(oFechaEfectiva);
            }
            else
                throw new System.ApplicationException("La fecha efectiva es obligatoria.");

	    #endregion

            #region [ Validacion FondoTipo  y CodFondo ] ...
            // Must run after both codes are stored, because it reads decCodFondoTipo and
            // decCodFondo. A fund that exists but is not paired with the given fund type is
            // rejected here.
            using (EvbeLio.PP.BD.FondoXEmpleadoBD bdEmpleado = new FondoXEmpleadoBD(Motor))
            {
                bool relacionFondo = bdEmpleado.ValidarRelacionFondo(decCodFondoTipo, decCodFondo);
                if (!relacionFondo)
                {
                    throw new System.ApplicationException("La relacion entre el Tipo de Fondo y Fondo no es valida.");

                }
            } 
            #endregion

            #region [ Validacion Novedad Tipo ] ...
      			// The novelty type is required and must pass EsNumero before any branch runs; its
      			// allowed values are enforced separately in each path below.
      			if (oNovedadTipo != null && oNovedadTipo != DBNull.Value)
                {
                    if (!EVROLIN.HG.Comun.Validar.EsNumero(oNovedadTipo.ToString()))
                    {
                        throw new System.ApplicationException("El numero la novedad tipo debe ser numerico.");
                    }

                    using (var pp = new FondoXEmpleadoPrc(Motor))

                    {

                        // Reads a switch from ALIASNUMERODET_TH. When its CODSALIDA is "S", the
                        // direct path only checks for 0 or 1 and inserts, skipping the schedule
                        // check and the date checks of the switch below.
                        string strParNovedad1 = this.Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'FONEMPIMP' AND CODENTRADA = 'HABNUEVER'", "N").ToString();

                        if (strParNovedad1 == "S")
                        {
                            Novedadtipo = System.Convert.ToDecimal(oNovedadTipo);
                            if (Novedadtipo != 0 && Novedadtipo != 1)
                                throw new System.ApplicationException("El numero la novedad tipo no es valido, debe ser 1 o 0");

                            pp.Insertar(decCodEmpleado, decCodFondo, decCodFondoTipo, dtFechaAfiliacion, DBNull.Value, dtFechaEfectiva, Novedadtipo);
                        }
                        else
                        {
                            // Numbers other than 0 or 1 fall to default and are rejected with the
                            // same message as the direct path.
                            decimal Novedad = decimal.Parse(oNovedadTipo.ToString());
                            switch (Novedad)
                            {
                                case 0:
                                    // Case 0 adds a new affiliation. VerificarCronograma runs for
                                    // the affiliation date first, then the new row is checked
                                    // against existing rows and the employee's own dates.
                                    pp.VerificarCronograma(decCodEmpleado, dtFechaAfiliacion);


                                    #region [ Verifica y Adiciona Datos ] ...
                                    FondoXEmpleadoBD fonempbd = new FondoXEmpleadoBD(Motor);

                                    Novedadtipo = System.Convert.ToDecimal(oNovedadTipo);

                                    using (FondoXEmpleadoPrc bdFondoEmpleado = new FondoXEmpleadoPrc(Motor))
                                    {


                                        DateTime? fechanacimiento;

                                        using (EvbeLio.PP.BD.ClasesGeneralesBD cgbd = new ClasesGeneralesBD(Motor))
                                        {
                                            fechanacimiento = (DateTime)cgbd.ObtenerFechaNacimiento(decCodEmpleado);

                                            // Validar que no exista un registro con el tipo y fecha de afiliacion igual 
                                            if (fonempbd.ContarFondoxFecha(decCodEmpleado, decCodFondoTipo, dtFechaAfiliacion) > 0)
                                                throw new System.ApplicationException("Ya existe un registro para ese tipo y fecha de afiliacion");

                                            // Validar que la fecha efectividad no sea menor que la de afiliacion
                                            if (dtFechaEfectiva < dtFechaAfiliacion)
                                                throw new System.ApplicationException("Fecha Efectiva no puede ser menor a la Fecha Afiliacion");

                                            // Validar que la fecha de afiliacion no sea menor a la fecha de nacimiento del empleado
                                            if (dtFechaAfiliacion < fechanacimiento)
                                                throw new System.ApplicationException("Fecha Afiliacion erronea, Menor a la fecha de Nacimiento");

                                            // Validar que la fecha de afiliacion no sea menor a la fecha revinculacion del empleado
                                            if (cgbd.ObtenerMinFechaIngresoEmpresaVinculacion(decCodEmpleado) != DBNull.Value)
                                                if (dtFechaAfiliacion < (DateTime)cgbd.ObtenerMinFechaIngresoEmpresaVinculacion(decCodEmpleado))
                                                    throw new System.ApplicationException("Fecha Afiliacion erronea, Menor a la fecha de IngresoEmpresa");
                                        }

                                        // Reached only after all four checks inside the
                                        // ClasesGeneralesBD block have passed. The slot after the
                                        // affiliation date is stored as DBNull.
                                        bdFondoEmpleado.Insertar(decCodEmpleado, decCodFondo, decCodFondoTipo, dtFechaAfiliacion, DBNull.Value, dtFechaEfectiva, Novedadtipo);
                                    }
                                    #endregion

                                    break;
                                // Case 1 may close the previous affiliation of this fund type
                                // before inserting the new one, using dtFechaFinAfi, the day
                                // before the new affiliation.
                                case 1:
                                    using (EvbeLio.PP.BD.FondoXEmpleadoBD bdFondoXEmpleado = new FondoXEmpleadoBD(Motor))
                                    {
                                        Novedadtipo = System.Convert.ToDecimal(oNovedadTipo);
                                        // Verifica si existe una Fecha de Afiliación para el empleado.                                
                                        object fecha = bdFondoXEmpleado.ObtenerFechaAfiliacioEmpleado(decCodEmpleado, decCodFondoTipo);
                                        // The desafiliación date is updated only when the
                                        // looked-up value's text is empty; otherwise the insert
                                        // follows without touching the existing row.
                                        if (fecha.ToString() == "")
                                        {
                                            bdFondoXEmpleado.ActualizarFechaDesafiliacioEmpleado(decCodEmpleado, decCodFondoTipo, dtFechaFinAfi);
                                        }
                                        pp.Insertar(decCodEmpleado, decCodFondo, decCodFondoTipo, dtFechaAfiliacion, DBNull.Value, dtFechaEfectiva, Novedadtipo);
                                    }
                                    break;
                                default:
                                    throw new System.ApplicationException("El numero la novedad tipo no es valido, debe ser 1 o 0");
                            }
                        }
                        


                    }
                }
                else
                    throw new System.ApplicationException("El numero la novedad tipo es obligatorio.");
            #endregion

        }

        #region [ Conversión / Validación ]

        /// <summary>
        /// Reads text by fixed positions: day at 0-1, month at 3-4 and year at 6-9, with any single
        /// character between them, as in dd/mm/yyyy. A part failing EsNumero stays 0, which makes
        /// the DateTime constructor throw; that case and a too-short string both surface as "La
        /// fecha no es correcta."
        /// </summary>
        public DateTime ConvertirFecha(string Dato)
        {
            try
            {
                int intDia = 0;
                int intMes = 0;
                int intAno = 0;
                if ((Validar.EsNumero(Dato.Substring(0, 2))))
                    intDia = int.Parse(Dato.Substring(0, 2));
                if ((Validar.EsNumero(Dato.Substring(3, 2))))
                    intMes = int.Parse(Dato.Substring(3, 2));
                if ((Validar.EsNumero(Dato.Substring(6, 4))))
                    intAno = int.Parse(Dato.Substring(6, 4));
                DateTime datFec = new DateTime(intAno, intMes, intDia);
                return datFec;
            }
            catch (Exception)
            {
                throw new System.ApplicationException("La fecha no es correcta.");
            }
        }

        #endregion

    }
}
