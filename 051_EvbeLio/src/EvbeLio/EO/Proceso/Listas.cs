/*
 * Defines selection lists, each a LsSel subclass that fixes the table or join, the code column and
 * the description column, and sets flags such as AgregarItemTodo and AgregarSeleccionar in its
 * constructor. Some also set a Condicion: leaving out one estado, limiting grados to the current
 * value period of a cargo empresa, or matching a motivo cambio against an options field. ListasEO
 * is the general form used by ClasesGeneralesPrc, which sets its flags and condition after
 * construction.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.EO.Proceso
{
    public class ListasEO : LsSel
    {
        /// <summary>
        /// Takes the table and column names as given and leaves the flags and Condicion at their
        /// base values for the caller to set.
        /// </summary>
        public ListasEO(Motor motor, string tabla, string codigo, string descripcion)
            : base(motor, tabla, codigo, descripcion, false)
        { }
    }

    public class EstadoOcurrenciaLsSel : LsSel
    {
        public EstadoOcurrenciaLsSel(Motor MotorBD, bool mostrarEliminada, bool AgregarItemTodo)
            : base(MotorBD, "EstadoOcurrencia_TEO", "CodEstadoOcurrencia", "EstadoOcurrencia", false)
        {
            // When mostrarEliminada is false, the estado with code 7 is left out; otherwise no
            // condition is set and every estado is listed.
            if(!mostrarEliminada)
                base.Condicion = string.Format("codestadoocurrencia <> {0}", 7);
            base.AgregarItemTodo = AgregarItemTodo;
        }

    }
    
    public class TurnoLsSel : LsSel
    {
        public TurnoLsSel(Motor MotorBD, bool AgregarItemTodo = false, bool AgregarItemSeleccionar = false)
            : base(MotorBD, "Turno_TPP", "codturno", "turno", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            base.AgregarSeleccionar = AgregarItemSeleccionar;
        }
    }
    
    public class NivelDictaLsSel : LsSel
    {
        public NivelDictaLsSel(Motor MotorBD, bool AgregarItemTodo = false, bool AgregarItemSeleccionar = false)
            : base(MotorBD, "NivelDicta_TPP", "codniveldicta", "niveldicta", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            base.AgregarSeleccionar = AgregarItemSeleccionar;
        }
    }
    
    public class ProyectoLsSel : LsSel
    {
        public ProyectoLsSel(Motor MotorBD, bool AgregarItemTodo = false, bool AgregarItemSeleccionar = false)
            : base(MotorBD, "Proyecto_TEO", "codproyecto", "proyecto", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            base.AgregarSeleccionar = AgregarItemSeleccionar;
        }
    }

    public class GradoLsSel : LsSel
    {
        /// <summary>
        /// Condicion is built in the constructor body because it needs this.Motor from the base. It
        /// repeats the period rule of ClasesGeneralesPrc.ValidarGrado, so for the same arguments
        /// the list offers the grados that method checks against.
        /// </summary>
        public GradoLsSel(string codCargoEmpresa, DateTime fechaIni, string fechaFin, Motor MotorBD, bool AgregarItemTodo = false, bool AgregarItemSeleccionar = false)
            : base(MotorBD, "CargoValor_TPP cv INNER JOIN CargoEmpresa_TPP ce ON cv.codcargo = ce.codcargo", "cv.grado", "cv.grado", false)
        {
            base.Condicion = "ce.codcargoempresa = " + this.Motor.Sql.Cadena(codCargoEmpresa) + " AND cv.fechaini = (SELECT MAX(cv2.fechaini) FROM CargoValor_TPP cv2 WHERE cv.codcargo = cv2.codcargo AND cv.grado = cv2.grado";
            if (string.IsNullOrEmpty(fechaFin))
                base.Condicion += " AND (cv2.fechafin IS NULL OR cv2.fechafin >= " + this.Motor.Sql.Fecha(fechaIni) + "))";
            else
                base.Condicion += " AND cv2.fechaini <= " + this.Motor.Sql.Fecha(fechaFin) + " AND (cv2.fechafin IS NULL OR cv2.fechafin >= " + this.Motor.Sql.Fecha(fechaIni) + "))";
            base.AgregarItemTodo = AgregarItemTodo;
            base.AgregarSeleccionar = AgregarItemSeleccionar;
        }
    }

    public class PlantaViabilizadaTipoLsSel : LsSel
    {
        public PlantaViabilizadaTipoLsSel(Motor MotorBD, bool AgregarItemTodo, bool AgregarItemSeleccionar)
            : base(MotorBD, "PlantaViabilizadaTipo_TH", "CodPlantaViabilizadaTipo", "PlantaViabilizadaTipo", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            base.AgregarSeleccionar = AgregarItemSeleccionar;
        }
    }

    public class MotivoCambioOcurrenciaLsSel : LsSel
    {
        public MotivoCambioOcurrenciaLsSel(Motor MotorBD, EnumMotivoCambio motivoCambio, bool AgregarItemTodo, bool AgregarItemSeleccionar)
            : base(MotorBD, "MotivoCambioOcurrencia_TEO", "CodMotivoCambioOcurrencia", "MotivoCambioOcurrencia", false)
        {
            // The enum value goes on the left and Motor.Sql.BitAnd2 over opciones on the right,
            // the reverse of the BitAnd filters in ClasesGeneralesPrc. A motivo is listed when
            // that expression equals the integer value of motivoCambio.
            base.Condicion = string.Format("{0} = {1}", (int)motivoCambio, this.Motor.Sql.BitAnd2("opciones", (int)motivoCambio));
            base.AgregarItemTodo = AgregarItemTodo;
            base.AgregarSeleccionar = AgregarItemSeleccionar;
        }
    }
    
    public class EmpleadosLsSel : LsSel
    {
        /// <summary>
        /// Reads the Empleado_VIPP view, the same source that ClasesGeneralesPrc.ValidarEmpleado
        /// checks codes against.
        /// </summary>
        public EmpleadosLsSel(Motor MotorBD, bool AgregarItemTodo, bool AgregarItemSeleccionar)
            : base(MotorBD, "Empleado_VIPP", "CODEMPLEADO", "EMPLEADO", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            base.AgregarSeleccionar = AgregarItemSeleccionar;
        }
    }
}
