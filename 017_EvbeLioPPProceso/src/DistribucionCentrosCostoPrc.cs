/*
 * Wraps the database layer for secondary cost-centre distributions behind a process object built
 * on the shared Motor. Each call opens its own DistribucionCentrosCostoBD on that Motor, does one
 * operation and disposes it before returning. Insertar and Actualizar run ValidarModelo first, so
 * a model that fails a check never reaches the database. ObtenerCentroCostoPrimario reads the cost
 * centre from the last existing link detail through VinculacionDetPrc.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;

namespace EvbeLio.PP.Proceso
{
    public class DistribucionCentrosCostoPrc:BasePrc
    {
        public DistribucionCentrosCostoPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        public List<CentroCostoSecundario_E> Filtrar(CentroCostoSecundario_MPP Modelo)
        {
            List<CentroCostoSecundario_E> obj = null;
            using (DistribucionCentrosCostoBD objBD = new DistribucionCentrosCostoBD(Motor))
            {
                obj = objBD.Filtro(Modelo);
            }
            return obj;
        }

        public void Insertar(CentroCostoSecundario_MPP Model)
        {
            ValidarModelo(Model);
            using (DistribucionCentrosCostoBD objBD = new DistribucionCentrosCostoBD(Motor))
            {
                objBD.Insertar(Model);
            }
        }

        /// <summary>
        /// If no stored row matches, the caller's own model comes back unchanged instead of null,
        /// so callers always get an object to bind.
        /// </summary>
        public CentroCostoSecundario_MPP Seleccionar(CentroCostoSecundario_MPP Modelo)
        {
            CentroCostoSecundario_MPP obj = null;
            using (DistribucionCentrosCostoBD objBD = new DistribucionCentrosCostoBD(Motor))
           {
               obj = objBD.Seleccionar(Modelo);
            }
            if (obj == null)
                return Modelo;
            else
                return obj;

        }

        public CentroCostoSecundario_MPP Actualizar(CentroCostoSecundario_MPP Modelo)
        {
            ValidarModelo(Modelo);
            using (DistribucionCentrosCostoBD objBD = new DistribucionCentrosCostoBD(Motor))
            {
                objBD.Actualizar(Modelo);
            }
            return Modelo;
        }

        /// <summary>
        /// Re-reads the record first and deletes the stored copy, not the caller's instance. It
        /// returns false when no row matches, without calling Eliminar.
        /// </summary>
        public bool Eliminar(CentroCostoSecundario_MPP Modelo)
        {
            using (DistribucionCentrosCostoBD objBD = new DistribucionCentrosCostoBD(Motor))
            {
                Modelo = objBD.Seleccionar(Modelo);
                if (Modelo == null)
                    return false;
                objBD.Eliminar(Modelo);
                return true;
            }
        }

        /// <summary>
        /// A null result from SeleccionarUltimaVincDetExistente throws NullReferenceException on
        /// the next line, not an empty string.
        /// </summary>
        public string ObtenerCentroCostoPrimario(decimal numVinculacion)
        {
            string CCPrimario = "";
            using (VinculacionDetPrc objPrc = new VinculacionDetPrc(Motor))
            {
                VinculacionDet_MPP ultimaFila = objPrc.SeleccionarUltimaVincDetExistente(numVinculacion);
                CCPrimario = ultimaFila.CODCENTROCOSTO;
            }
            return CCPrimario;
        }

        /// <summary>
        /// Each check is followed by its own Validacion.Validar() call, so checks are reported one
        /// at a time in this order. A null CODCENTROCOSTO throws NullReferenceException at Trim
        /// rather than adding a message.
        /// </summary>
        private void ValidarModelo(CentroCostoSecundario_MPP Modelo)
        {
            if (Modelo.NUMVINCULACION == 0)
                Validacion.AgregarNoValido("Debe seleccionar un empleado");
            Validacion.Validar();

            if(Modelo.CODCENTROCOSTO.Trim() == string.Empty)
                Validacion.AgregarNoValido("Debe seleccionar un centro de costo");
            Validacion.Validar();

            if (Modelo.PORCENTAJE == 0)
                Validacion.AgregarRequerido("Debe ingresar un porcentaje");
            Validacion.Validar();

            if (Modelo.FECHAINI == System.DateTime.MinValue)
                Validacion.AgregarRequerido("La fecha inicial es requerida");
            Validacion.Validar();

            if (Modelo.FECHAFIN == System.DateTime.MinValue)
                Validacion.AgregarRequerido("La fecha final es requerida");
            Validacion.Validar();

            // The order check runs only when both dates are set. An end date one day before the
            // start adds the "mayor" message.
            if(Modelo.FECHAINI != System.DateTime.MinValue && (Modelo.FECHAFIN != System.DateTime.MinValue))
            {
                if (Modelo.FECHAFIN < Modelo.FECHAINI)
                    Validacion.AgregarNoValido("La fecha final debe ser mayor a la fecha inicial");
                Validacion.Validar();
            }
        }
    }
}
