using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.EO.BD.Contexto;
using EvbeLio.EO.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace EvbeLio.EO.BD
{
    public class EquipoTrabajoBD : BaseBD
    {
        private BDContextoEquipoTrabajo _BDContexto { get; set; }

        private BDContextoEquipoTrabajo BDContexto
        {
            get
            {
                // One context is created per instance and shared by every method, so entities read
                // here stay tracked and the SaveChanges calls in the update methods persist them.
                _BDContexto = _BDContexto ?? new BDContextoEquipoTrabajo(this.Motor);
                return _BDContexto;
            }
        }

        public bool esHumanoEL = false;
        public EquipoTrabajoBD(Motor MotorBD, bool HumanoEL) : base(MotorBD)
        {
            esHumanoEL = HumanoEL;
        }
        public EquipoTrabajo_MEO SoyJefe(decimal CodEmpleado,decimal CodEmpleadoJ,String Estado)
        {
            return BDContexto.EquipoTrabajo_MEO.Where(eq => eq.CODEMPLEADOPADRE == CodEmpleado && eq.CODEMPLEADO == CodEmpleadoJ && eq.ESTADO == Estado).FirstOrDefault();
        }
        public EquipoTrabajo_MEO SoyJefe(decimal CodEmpleado, String Estado,string Confirmado)
        {
            return BDContexto.EquipoTrabajo_MEO.Where(eq => eq.CODEMPLEADOPADRE == CodEmpleado && eq.CONFIRMADO == Confirmado && eq.ESTADO == Estado).FirstOrDefault();
        }

        public EquipoTrabajo_MEO SoyJefeReemplazo(decimal CodEmpleado, String Estado, string Confirmado)
        {
            // Confirmado must not be null. It is a comma list, so "S, P" becomes ["S","P"] and
            // matches either value.
            var confirmados = Confirmado.Split(',').Select(c => c.Trim()).ToList();
            return BDContexto.EquipoTrabajo_MEO.Where(eq => eq.CODEMPLEADO == CodEmpleado && eq.ESTADO == Estado  && confirmados.Contains(eq.CONFIRMADO) && eq.ESREEMPLAZANTE == "S").FirstOrDefault();
        }
        
        public EquipoTrabajo_MEO SoyJefe(decimal CodEmpleado, decimal CodEmpleadoJ, String Estado, string Confirmado)
        {
            return BDContexto.EquipoTrabajo_MEO.Where(eq => eq.CODEMPLEADOPADRE == CodEmpleado && eq.CODEMPLEADO == CodEmpleadoJ && eq.ESTADO == Estado  && eq.CONFIRMADO == Confirmado).FirstOrDefault();
        }

        public EquipoTrabajo_MEO Seleccionar(decimal CodEmpleado)
        {
            // Open means FECHAFIN is null. With several matches the returned row is unspecified,
            // since there is no ordering.
            var Dato = BDContexto.EquipoTrabajo_MEO.Where(tv => tv.CODEMPLEADO == CodEmpleado && tv.FECHAFIN == null && tv.ESTADO == "A");
            return Dato.FirstOrDefault();
        }
        public EquipoTrabajo_MEO SeleccionarEmpleadoReemplazo(decimal CodEmpleado)
        {
            var Dato = BDContexto.EquipoTrabajo_MEO.Where(tv => tv.CODEMPLEADO == CodEmpleado && tv.ESTADO == "A" && tv.ESREEMPLAZANTE == "S");
            return Dato.FirstOrDefault();
        }


        public EquipoTrabajo_MEO EstadoEmpleado(decimal CodEmpleado, decimal CodEmpleadoJ, String Estado)
        {
            return BDContexto.EquipoTrabajo_MEO.Where(A => A.CODEMPLEADO == CodEmpleado && A.CODEMPLEADOPADRE == CodEmpleadoJ && A.ESTADO == Estado).FirstOrDefault();
        }

        public Empleado_MPP SeleccionarEmpleado(decimal CodEmpleado)
        {
            var Dato = BDContexto.Empleado_MPP.Where(tv => tv.CODEMPLEADO == CodEmpleado);
            return Dato.FirstOrDefault();
        }

        public bool Insertar(EquipoTrabajo_MEO Modelo)
        {
            try
            {
                // The key comes from the sequence before the row is added. Any failure, including
                // from the sequence, is reported only as false.
                Modelo.CODEQUIPOTRABAJO = (decimal)Motor.ValorSecuencia("EQUIPOTRABAJO_TEO");
                BDContexto.EquipoTrabajo_MEO.Add(Modelo);
                BDContexto.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public EquipoTrabajo_MEO Actualizar(EquipoTrabajo_MEO Modelo)
        {
            var  SeleccionarModelo = new EquipoTrabajo_MEO() ;
            // Requires an open active record for the employee: Seleccionar returns null otherwise
            // and the next line would throw. The record is closed by stamping FECHAFIN with local
            // time, and the state and confirmation are copied from Modelo.
            SeleccionarModelo = Seleccionar(Modelo.CODEMPLEADO);
            SeleccionarModelo.FECHAFIN = DateTime.Now;
            SeleccionarModelo.ESTADO = Modelo.ESTADO;
            SeleccionarModelo.CONFIRMADO = Modelo.CONFIRMADO;
            BDContexto.SaveChanges();


            return SeleccionarModelo;
        }

        public EquipoTrabajo_MEO ActualizarReemplazante(EquipoTrabajo_MEO Modelo)
        {
            var SeleccionarModelo = new EquipoTrabajo_MEO();
            // Unlike Actualizar, this leaves FECHAFIN untouched, so the substitute record stays
            // open. It requires an active record with ESREEMPLAZANTE "S".
            SeleccionarModelo = SeleccionarEmpleadoReemplazo(Modelo.CODEMPLEADO);
            SeleccionarModelo.ESTADO = Modelo.ESTADO;
            SeleccionarModelo.CONFIRMADO = Modelo.CONFIRMADO;
            BDContexto.SaveChanges();
            return SeleccionarModelo;
        }

        public List<EquipoTrabajo_MEO> Filtrar(EquipoTrabajo_MEO Modelo)
        {
            var Dato = from m in BDContexto.EquipoTrabajo_MEO
                       select m;
            // A null filter yields no rows rather than all rows.
            if (Modelo == null)
            {
                return new List<EquipoTrabajo_MEO>();
            }
            // Zero or negative codes, blank state and DateTime.MinValue each mean no filter on
            // that field. State is compared ignoring case.
            if (Modelo.CODEMPLEADO > 0)
            { Dato = Dato.Where(m => (m.CODEMPLEADO) == (Modelo.CODEMPLEADO)); }

            if (Modelo.CODEMPLEADOPADRE > 0)
            { Dato = Dato.Where(m => (m.CODEMPLEADOPADRE) == (Modelo.CODEMPLEADOPADRE)); }

            if (!(string.IsNullOrWhiteSpace(Modelo.ESTADO)))
            { Dato = Dato.Where(m => string.Compare(m.ESTADO, Modelo.ESTADO, true) == 0); }
            if (Modelo.FECHAINICIAL > DateTime.MinValue)
            { Dato = Dato.Where(m => m.FECHAINICIAL == Modelo.FECHAINICIAL); }
            return Dato.ToList();
            

        }
        #region Validacion de Retiro
        public EquipoTrabajo_MEO ValidarIngresar(decimal CodEmpleado)
        {
            return BDContexto.EquipoTrabajo_MEO
                .Where(tv => tv.CODEMPLEADO == CodEmpleado && tv.ESTADO == "A" && tv.FECHAFIN == null)
                .OrderByDescending(tv => tv.FECHAFIN)
                .FirstOrDefault();
        }

        public VinculacionDet_MPP ValidarVinculacion(decimal CodEmpleado)
        {
            return BDContexto.VinculacionDet_MPP.Where(vd => vd.CODEMPLEADO == CodEmpleado && vd.TIPOREG == 2).FirstOrDefault();
        }

        public Empleado_MPP ValidarEmpleadoActivo(decimal CodEmpleado)
        {
            return BDContexto.Empleado_MPP.Where(A => A.CODEMPLEADO == CodEmpleado && A.ACTIVO == "S").FirstOrDefault();
        }
        #endregion
    }
}
