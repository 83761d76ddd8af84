/*
 * Wraps a data object for employee work-history records, creating a HistoriaLaboralBD on the
 * shared Motor for each call and, apart from CargarFiltro, disposing it through a using block.
 * Insert, update and delete forward their values unchanged. The country and city lookups parse
 * string codes to decimals and turn empty lookup results into ApplicationException messages.
 * Ciudad calls BuscarPais first, so country errors are raised before the city is queried.
 */
using System;
using System.Data;
using NTF = EVROLIN.NTF.MD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using HG = EVROLIN.HG.Comun;
using EvbeLio.PP.BD;
using CL = EvbeLio.CL.BD;
using PE = EvbeLio.PE.Modelo;
using GE = EvbeLio.GE.Modelo;
using CLprc = EvbeLio.CL.Proceso;
using EO = EvbeLio.EO.Proceso;
using EOPrc = EvbeLio.EO.Proceso;
using PPPrc = EvbeLio.PP.Proceso;
using HGPrc = EVROLIN.HG.Proceso;
using PPModelo = EvbeLio.PP.Modelo;
using FM = EvbeLio.FM.Modelo;

namespace EvbeLio.PP.Proceso
{
    public class HistoriaLaboralPrc : BasePrc
    {
        #region Constructor
        public HistoriaLaboralPrc(Motor motor)
            : base(motor) { }
        #endregion

        #region Métodos públicos

        /// <summary>
        /// Returns the command built by the data object for the given filter values; this method
        /// does not execute it.
        /// </summary>
        public IDbCommand CargarFiltro(object CodEmpleado, object Cargo, object EmpresaTipo, object CodOcupacionTipo, object CodCiudad)
        {
            HistoriaLaboralBD objBase = new HistoriaLaboralBD(Motor);
            return objBase.CargarFiltro(CodEmpleado, Cargo, EmpresaTipo, CodOcupacionTipo, CodCiudad);
        }

        public void Eliminar(Decimal CodEmpleado, Decimal Consecutivo)
        {
            // The record is identified by the pair of employee code and consecutive number.
            using (HistoriaLaboralBD objBase = new HistoriaLaboralBD(Motor))
            {
                objBase.Borrar(CodEmpleado, Consecutivo);
            }
        }

        public String BuscarPais(String Pais)
        {
            String codpais = "";
            // Null or empty input is rejected here, before any parsing or database access.
            if (String.IsNullOrEmpty(Pais))
                throw new ApplicationException("El Código del País es obligatorio");
            if (!String.IsNullOrEmpty(Pais)
                && !EVROLIN.HG.Comun.Validar.EsNumero(Pais.ToString()))
                throw new ApplicationException("El Código del País no es válido");
            using (HistoriaLaboralBD objbd = new HistoriaLaboralBD(Motor))
            {
                // Parsing only runs after Validar.EsNumero has accepted the text, so an input such
                // as "57" becomes 57m for the query.
                codpais = objbd.ValidarPais(Decimal.Parse(Pais.ToString()));
                // An empty or whitespace result from ValidarPais means no country matched the
                // code.
                if (!String.IsNullOrWhiteSpace(Pais)
                && String.IsNullOrWhiteSpace(codpais))
                    throw new ApplicationException("El País  no existe");
            }

            return codpais;
        }

        public String Pais(String Ciudad)
        {
            String Codpais = "";
            using (HistoriaLaboralBD objbd = new HistoriaLaboralBD(Motor))
            {
                // The city code is parsed without a prior check, so null or non-numeric text makes
                // Decimal.Parse throw before the lookup runs.
                Codpais = objbd.BuscarPais(Decimal.Parse(Ciudad.ToString()));
                // An empty result means no country could be found for the city, which becomes the
                // error message below.
                if (!String.IsNullOrWhiteSpace(Ciudad)
                && String.IsNullOrWhiteSpace(Codpais))
                    throw new ApplicationException("El País  no existe");
            }
            return Codpais;
        }
        public String Ciudad(String Ciudad, String Pais)
        {
            String codpais = "";
            String codciudad = "";
            // Validates the country first; the returned code is used only in the error message
            // below.
            codpais = BuscarPais(Pais);
            using (HistoriaLaboralBD objbd = new HistoriaLaboralBD(Motor))
            {
                // The country text has already passed BuscarPais, but the city text is parsed here
                // unchecked.
                codciudad = objbd.BuscarCiudadPais(Decimal.Parse(Ciudad.ToString()), Decimal.Parse(Pais.ToString()));
                // An empty codciudad means the city exists under no record linked to this country,
                // so the message names the country code.
                if (!String.IsNullOrWhiteSpace(Ciudad) && !String.IsNullOrWhiteSpace(Pais)
                && String.IsNullOrWhiteSpace(codciudad))
                    throw new ApplicationException("La ciudad no se encuentra relacionada al país seleccionado " + codpais);
            }

            return codciudad;
        }

        public void Insertar(Decimal CodEmpleado, Decimal Consecutivo, DateTime FechaIni, Object FechaFin,
                                    String Cargo, Object Dependencia, String Empresa, Decimal CodOcupacionTipo, Decimal CodDedicacionLaboral,
                                    Decimal CodCausaRetiro, Object TiempoEfectivo, Object CodMedidaTiempo, String EmpresaTipo,
                                    Decimal CodCiudad, Object Direccion, Object EMail, Object Telefono, Object NomContacto, Object TelContacto,
                                    Object Obs)
        {
            // All arguments, including the Object-typed optional ones, pass to the data object
            // unchanged, leaving their handling to it.
            using (HistoriaLaboralBD objBase = new HistoriaLaboralBD(Motor))
            {
                objBase.Insertar(CodEmpleado, Consecutivo, FechaIni, FechaFin, Cargo, Dependencia, Empresa, CodOcupacionTipo, CodDedicacionLaboral,
                                 CodCausaRetiro, TiempoEfectivo, CodMedidaTiempo, EmpresaTipo, CodCiudad, Direccion, EMail, Telefono, NomContacto, TelContacto,
                                 Obs);
            }
        }

        public void Actualizar(Decimal CodEmpleado, Decimal Consecutivo, DateTime FechaIni, Object FechaFin,
                               String Cargo, Object Dependencia, String Empresa, Decimal CodOcupacionTipo, Decimal CodDedicacionLaboral,
                               Decimal CodCausaRetiro, Object TiempoEfectivo, Object CodMedidaTiempo, String EmpresaTipo,
                               Decimal CodCiudad, Object Direccion, Object EMail, Object Telefono, Object NomContacto, Object TelContacto,
                               Object Obs)
        {
            // Uses the same argument order as Insertar, and the record is matched by employee code
            // and consecutive number.
            using (HistoriaLaboralBD objBase = new HistoriaLaboralBD(Motor))
            {
                objBase.Actualizar(CodEmpleado, Consecutivo, FechaIni, FechaFin, Cargo, Dependencia, Empresa, CodOcupacionTipo,
                    CodDedicacionLaboral, CodCausaRetiro, TiempoEfectivo, CodMedidaTiempo, EmpresaTipo, CodCiudad, Direccion,
                    EMail, Telefono, NomContacto, TelContacto, Obs);
            }
        }

        #endregion Métodos públicos
    }
}
