/*
 * Exposes cost-center operations by forwarding them to CentroCostoBD. Insert, update, delete and
 * the two validation lookups all use one CentroCostoBD created in the constructor and released in
 * Dispose, so an instance must not be used after disposal. SeleccionarCentroCosto instead opens
 * its own short-lived CentroCostoBD and returns the table that the selection fills.
 */
using System;
using EvbeLio.PP.BD;
using static EvbeLio.PP.BD.CentroCostoDs;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.Proceso
{
    public class CentroCostoPrc : EVROLIN.HG.Proceso.BasePrc
    {
        private CentroCostoBD bdCentroCosto;
        public CentroCostoPrc(Motor MotorBD) : base(MotorBD)
        {
            bdCentroCosto = new CentroCostoBD(MotorBD);
        }

        /// <summary>
        /// The shared CentroCostoBD is disposed only when disposing is true. The field is nulled
        /// either way before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdCentroCosto.Dispose();
            }

            bdCentroCosto = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// All twelve values are passed through unchanged and in the same order, so the order must
        /// match CentroCostoBD's signature. Zona is typed object while the other values are typed.
        /// </summary>
        public void InsertarCentroCosto(String CodCentroCosto, String CentroCosto, decimal CodCiudad, decimal CodSucursal, String CodPadre, String EsGrupo, decimal Nivel, decimal CodArbolFormato, String CodAlterno, Object Zona, decimal CodCentroCostoTipo, String Activo)
        {
            bdCentroCosto.InsertarCentroCosto(CodCentroCosto, CentroCosto, CodCiudad, CodSucursal, CodPadre, EsGrupo, Nivel, CodArbolFormato, CodAlterno, Zona, CodCentroCostoTipo, Activo);
        }


        public void ActualizarCentroCosto(String CodCentroCosto, String CentroCosto, decimal CodCiudad, decimal CodSucursal, String CodPadre, String EsGrupo, decimal Nivel, decimal CodArbolFormato, String CodAlterno, Object Zona, decimal CodCentroCostoTipo, String Activo)
        {
            bdCentroCosto.ActualizarCentroCosto(CodCentroCosto, CentroCosto, CodCiudad, CodSucursal, CodPadre, EsGrupo, Nivel, CodArbolFormato, CodAlterno, Zona, CodCentroCostoTipo, Activo);
        }



        /// <summary>
        /// Returns the string from CentroCostoBD for this code without checking or changing it.
        /// </summary>
        public String ValidaCentroCosto(String CodCentroCosto)
        {
            String CentroCosto = bdCentroCosto.ValidaCentroCosto(CodCentroCosto);

            return CentroCosto;
        }
        public void BorrarCentroCosto(String CodCentroCosto)
        {
            bdCentroCosto.BorrarCentroCosto(CodCentroCosto);
        }

        /// <summary>
        /// Same pass-through pattern for a city code, returning the result unchanged.
        /// </summary>
        public String ValidaCiudad(decimal CodCiudad)
        {
            String Codciudad = bdCentroCosto.ValidaCiudad(CodCiudad);

            return Codciudad;
        }

        /// <summary>
        /// Runs the selection on a new CentroCostoBD and reads DatosCentroCosto afterwards. The
        /// cast throws InvalidCastException if that property holds any other table type.
        /// </summary>
        public CENTROCOSTO_TPPDataTable SeleccionarCentroCosto(String CodCentroCosto)
        {
            CENTROCOSTO_TPPDataTable d;

            using (CentroCostoBD _CENTCOSBD = new CentroCostoBD(this.Motor))
            {
                _CENTCOSBD.SeleccionarCentroCosto(CodCentroCosto);
                d = (CENTROCOSTO_TPPDataTable)_CENTCOSBD.DatosCentroCosto;
                return d;
            }
        }
    }
}
