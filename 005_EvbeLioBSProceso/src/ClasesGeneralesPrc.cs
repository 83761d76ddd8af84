/*
 * Wraps catalog lookups for the process layer, using the Motor given to the constructor as its
 * only state, so the methods can be called in any order. Some methods only pass a value through
 * and return whatever the data layer gives. Others first check the input code, open a short-lived
 * ClasesGeneralesBD in a using block and ask it for a description. They turn a bad code or an
 * empty result into an ApplicationException with a Spanish message. The generic path is
 * ObtenerDescripcion and the two ValidarDescripcion overloads, and the five ValidarXxx wrappers at
 * the end build on the naming-convention overload.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;
using EvbeLio.SO.BD;
//begin-custom-code
using UtilHG = EVROLIN.HG.BD.UtilHGBD;
//end-custom-code

namespace EvbeLio.BS.Proceso
{
     /// <summary>
     /// Holds only the Motor, and each ClasesGeneralesBD or UtilHGBD it creates lives for a single
     /// call.
     /// </summary>
     public class ClasesGeneralesPrc
    {
		/// <summary>
		/// Connection context handed to every data-access object created here; only the constructor
		/// assigns it.
		/// </summary>
		private Motor motor;

        //begin-custom-code
        //end-custom-code

        public ClasesGeneralesPrc(Motor motor)
        {
		    this.motor = motor;
        }

        //begin-custom-code

        public string ValidaEmpleado(decimal codEmpleado)
		{
			// Returns the data layer's answer unchanged, with no numeric or existence check.
			// ObtenerEmpleado builds on this and treats a null or empty result as a missing
			// employee.
			using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
			{
                return clasesGenerales.ValidaEmpleado(codEmpleado);
			}
		}
        /// <summary>
        /// Same pass-through pattern for a work-centre code: an empty result is returned as is
        /// rather than raised as an error.
        /// </summary>
        public string ValidaCentroTrabajo(decimal codCentroTrabajo)
        {
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                return clasesGenerales.ValidaCentroTrabajo(codCentroTrabajo);
            }
        }

        /// <summary>
        /// The zone code is forwarded as given to ValidaAreasTrabajo, with no format check here.
        /// </summary>
        public string ZonaTrabajo(string codZona)
        {
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                return clasesGenerales.ValidaAreasTrabajo(codZona);
            }
        }

        /// <summary>
        /// Uses the UtilHGBD type, aliased as UtilHG, instead of ClasesGeneralesBD, and returns its
        /// boolean unchanged.
        /// </summary>
        public bool EsObligatorio(string codObligatorio)
        {
            using (UtilHG clasesGenerales = new UtilHG(motor))
            {
                return clasesGenerales.EsObligatorio(codObligatorio);
            }
        }

        /// <summary>
        /// When the caller omits codCentroTrabajo it becomes -1 and is passed to the data layer as
        /// is. ObtenerZonaXCentroTrabajo is the string-taking variant that also rejects an empty
        /// result.
        /// </summary>
        public string ObtieneZonaXCentroTrabajo(string codZona, decimal codCentroTrabajo = -1)
        {
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                return clasesGenerales.ObtieneZonaXCentroTrabajo(codZona, codCentroTrabajo);
            }
        }

        /// <summary>
        /// Goes through the PlanBienestarPrc process class rather than ClasesGeneralesBD: it parses
        /// the code, loads the plan with Seleccionar, then reads Descripcion.
        /// </summary>
        public string ObtenerPlanSegSalTrabajo(string codPlanSegSalTrabajo)
        {
            PlanBienestarPrc clsPlanSegSalTrabajo = new PlanBienestarPrc(motor);
            // A code rejected by Validar.EsNumero raises the ApplicationException and never
            // reaches decimal.Parse.
            if (!Validar.EsNumero(codPlanSegSalTrabajo))
                throw new ApplicationException("El código del plan de seguridad y salud no es válido");
            clsPlanSegSalTrabajo.Seleccionar(decimal.Parse(codPlanSegSalTrabajo));
            // Existence is judged only by Descripcion after Seleccionar: a null or empty value
            // means the plan was not found.
            if (string.IsNullOrEmpty(clsPlanSegSalTrabajo.Descripcion))
                throw new ApplicationException("El plan de seguridad y salud no existe");
            return clsPlanSegSalTrabajo.Descripcion;
        }

        public string ObtenerEmpleado(string codEmpleado)
        {
            if (!Validar.EsNumero(codEmpleado))
                throw new ApplicationException("El código de empleado no es válido");
            // Reuses ValidaEmpleado, so the ClasesGeneralesBD is opened and disposed inside that
            // method. A numeric code whose lookup comes back null or empty becomes 'El empleado no
            // existe'.
            string descripcion = ValidaEmpleado(decimal.Parse(codEmpleado));
            if (string.IsNullOrEmpty(descripcion))
                throw new ApplicationException("El empleado no existe");
            return descripcion;
        }

        public string ObtenerCentroTrabajo(string codCentroTrabajo)
        {
            // Here the ClasesGeneralesBD is created before the numeric check, so it is built and
            // disposed even for a rejected code.
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                if (!Validar.EsNumero(codCentroTrabajo))
                    throw new ApplicationException("El código del centro de trabajo no es válido");
                string descripcion = clasesGenerales.ObtenerDescripcion("CentroTrabajo_TSS", "codcentrotrabajo", codCentroTrabajo, "centrotrabajo", "");
                if (string.IsNullOrEmpty(descripcion))
                    throw new ApplicationException("El centro de trabajo no es válido");
                return descripcion;
            }
        }

        public string ObtenerZonaXCentroTrabajo(string codZona,string codCentroTrabajo)
        {
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                if (!Validar.EsNumero(codCentroTrabajo))
                    throw new ApplicationException("El código del centro de trabajo no es válido");
                // Convert.ToDecimal runs only after Validar.EsNumero accepts the text; the zone
                // code itself is not checked here.
                string descripcion = clasesGenerales.ObtieneZonaXCentroTrabajo(codZona,Convert.ToDecimal(codCentroTrabajo));
                if (string.IsNullOrEmpty(descripcion))
                    throw new ApplicationException("La zona de trabajo no existe");
                return descripcion;
            }
        }

        public string ObtenerAnalisisCausa(string codAnalisisCausa, string codPadre = "")
        {
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                if (!Validar.EsNumero(codAnalisisCausa))
                    throw new ApplicationException("El código de análisis de causalidad no es válido");
                string condicion = string.Empty;
                // codPadre is optional: null or empty means no extra condition. A non-empty value
                // must be numeric and restricts the lookup to rows with that parent.
                if (!string.IsNullOrEmpty(codPadre))
                {
                    if (!Validar.EsNumero(codPadre))
                        throw new ApplicationException("El código del padre de análisis de causalidad no es válido");
                    // The condition is built as text, e.g. codPadre "7" gives "codpadre = 7". It
                    // is set only after the numeric check on codPadre has passed.
                    condicion = "codpadre = " + codPadre;
                }
                string descripcion = clasesGenerales.ObtenerDescripcion("AnalisisCausa_TSO", "codanalisiscausa", codAnalisisCausa, "analisiscausa", condicion);
                if (string.IsNullOrEmpty(descripcion))
                    throw new ApplicationException("El análisis de causalidad no es válido");
                return descripcion;
            }
        }

        /// <summary>
        /// This method and the four after it share one shape: numeric check, lookup in the matching
        /// _TSO table with an empty condition, and an exception naming that catalog when nothing
        /// comes back.
        /// </summary>
        public string ObtenerNivelDeficiencia(string codNivelDeficiencia)
        {
            if (!Validar.EsNumero(codNivelDeficiencia))
                throw new ApplicationException("El código de nivel deficiencia no es válido");
            // The numeric check has already run at this point, so a bad code never opens a
            // ClasesGeneralesBD.
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                string descripcion = clasesGenerales.ObtenerDescripcion("NivelDeficiencia_TSO", "codniveldeficiencia", codNivelDeficiencia, "niveldeficiencia", "");
                if (string.IsNullOrEmpty(descripcion))
                    throw new ApplicationException("El nivel de deficiencia no es válido");
                return descripcion;
            }
        }

        public string ObtenerNivelExposicion(string codNivelExposicion)
        {
            if (!Validar.EsNumero(codNivelExposicion))
                throw new ApplicationException("El código de nivel de exposicion no es válido");
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                string descripcion = clasesGenerales.ObtenerDescripcion("NivelExposicion_TSO", "codnivelexposicion", codNivelExposicion, "nivelexposicion", "");
                if (string.IsNullOrEmpty(descripcion))
                    throw new ApplicationException("El nivel de exposicion no es válido");
                return descripcion;
            }
        }

        public string ObtenerNivelConsecuencia(string codNivelConsecuencia)
        {
            if (!Validar.EsNumero(codNivelConsecuencia))
                throw new ApplicationException("El código de nivel de consecuencia no es válido");
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                string descripcion = clasesGenerales.ObtenerDescripcion("NivelConsecuencia_TSO", "codnivelconsecuencia", codNivelConsecuencia, "nivelconsecuencia", "");
                if (string.IsNullOrEmpty(descripcion))
                    throw new ApplicationException("El nivel de consecuencia no es válido");
                return descripcion;
            }
        }

        public string ObtenerConsecuencia(string codConsecuencia)
        {
            if (!Validar.EsNumero(codConsecuencia))
                throw new ApplicationException("El código de consecuencia no es válido");
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                string descripcion = clasesGenerales.ObtenerDescripcion("Consecuencia_TSO", "codconsecuencia", codConsecuencia, "consecuencia", "");
                if (string.IsNullOrEmpty(descripcion))
                    throw new ApplicationException("La consecuencia no es válida");
                return descripcion;
            }
        }

        public string ObtenerTipoIntervencion(string codTipoIntervencion)
        {
            if (!Validar.EsNumero(codTipoIntervencion))
                throw new ApplicationException("El código de tipo intervencion no es válido");
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                string descripcion = clasesGenerales.ObtenerDescripcion("TipoIntervencion_TSO", "codtipointervencion", codTipoIntervencion, "tipointervencion", "");
                if (string.IsNullOrEmpty(descripcion))
                    throw new ApplicationException("El tipo de intervencion no es válido");
                return descripcion;
            }
        }

        /// <summary>
        /// Passes codDatoDigital straight to the data layer and returns its int unchanged, with no
        /// check on the input.
        /// </summary>
        public int ObtenerOpcionesDatoDigital(decimal codDatoDigital)
        {
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                return clasesGenerales.ObtenerOpcionesDatoDigital(codDatoDigital);
            }
        }

        /// <summary>
        /// Generic lookup where the caller names the table and both columns. With esNumero false
        /// any string is sent, even an empty one, because this overload has no empty check, unlike
        /// ValidarDescripcion. Messages use campoDescripcion, e.g. "zona" with valor "x" and
        /// esNumero true gives 'El código de zona debe ser numerico. Valor actual (x)'.
        /// </summary>
        public string ObtenerDescripcion(string tabla, string campoCodigo, string valor, string campoDescripcion, bool esNumero)
        {
            if (esNumero && !Validar.EsNumero(valor))
                throw new ApplicationException(string.Format("El código de {0} debe ser numerico. Valor actual ({1})", campoDescripcion, valor));
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                string descripcion = clasesGenerales.ObtenerDescripcion(tabla, campoCodigo, valor, campoDescripcion, "");
                if (string.IsNullOrEmpty(descripcion))
                    throw new ApplicationException(string.Format("No existe el registro de {0}. Valor actual ({1})", campoDescripcion, valor));
                return descripcion;
            }
        }

        /// <summary>
        /// Derives all names from one object name: objeto "TipoAccidente" with modulo "SO" gives
        /// table TipoAccidente_TSO, code column CodTipoAccidente and description column
        /// TipoAccidente. Catalogs whose table or columns do not follow that pattern need the
        /// overload that takes explicit names.
        /// </summary>
        public string ValidarDescripcion(string objeto, string valor, bool esNumero, string descripcionMensaje, string modulo = "SO")
        {
            string tabla = string.Format("{0}_T{1}", objeto, modulo);
            string campoCodigo = string.Format("Cod{0}", objeto);
            string campoDescripcion = objeto;
            // A null or empty code is rejected before the numeric check. Both checks word their
            // message with descripcionMensaje, the readable label, not the column name.
            if (string.IsNullOrEmpty(valor))
                throw new ApplicationException(string.Format("El código de {0} no es válido", descripcionMensaje));
            if (esNumero && !Validar.EsNumero(valor))
                throw new ApplicationException(string.Format("El código de {0} debe ser numerico. Valor actual ({1})", descripcionMensaje, valor));
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                string descripcion = clasesGenerales.ObtenerDescripcion(tabla, campoCodigo, valor, campoDescripcion, "");
                if (string.IsNullOrEmpty(descripcion))
                    throw new ApplicationException(string.Format("No existe el registro de {0}. Valor actual ({1})", descripcionMensaje, valor));
                return descripcion;
            }
        }

        /// <summary>
        /// Same three checks as the overload above, but the table and column names come from the
        /// caller; descripcionMensaje again feeds only the messages.
        /// </summary>
        public string ValidarDescripcion(string tabla, string campoCodigo, string valor, string campoDescripcion, bool esNumero, string descripcionMensaje)
        {
            if (string.IsNullOrEmpty(valor))
                throw new ApplicationException(string.Format("El código de {0} no es válido", descripcionMensaje));
            if (esNumero && !Validar.EsNumero(valor))
                throw new ApplicationException(string.Format("El código de {0} debe ser numerico. Valor actual ({1})", descripcionMensaje, valor));
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(motor))
            {
                string descripcion = clasesGenerales.ObtenerDescripcion(tabla, campoCodigo, valor, campoDescripcion, "");
                if (string.IsNullOrEmpty(descripcion))
                    throw new ApplicationException(string.Format("No existe el registro de {0}. Valor actual ({1})", descripcionMensaje, valor));
                return descripcion;
            }
        }

        /// <summary>
        /// The five wrappers from here on differ only in object name and label. All pass esNumero
        /// true and module SO, e.g. codTipoComiteParitario "abc" fails with 'El código de tipo de
        /// comité debe ser numerico. Valor actual (abc)'.
        /// </summary>
        public string ValidarTipoComiteParitario(string codTipoComiteParitario)
        {
            return ValidarDescripcion("TipoComiteParitario", codTipoComiteParitario, true, "tipo de comité", "SO");
        }

        public string ValidarTipoAccidente(string codTipoAccidente)
        {
            return ValidarDescripcion("TipoAccidente", codTipoAccidente, true, "tipo de accidente", "SO");
        }

        public string ValidarParteCuerpo(string codParteCuerpo)
        {
            return ValidarDescripcion("ParteCuerpo", codParteCuerpo, true, "parte del cuerpo", "SO");
        }

        public string ValidarAgenteAccidente(string codAgenteAccidente)
        {
            return ValidarDescripcion("AgenteAccidente", codAgenteAccidente, true, "agente de accidente", "SO");
        }

        public string ValidarMecanismoAccidente(string codMecanismoAccidente)
        {
            return ValidarDescripcion("MecanismoAccidente", codMecanismoAccidente, true, "mecanismo de accidente", "SO");
        }
        //end-custom-code







    }
}
