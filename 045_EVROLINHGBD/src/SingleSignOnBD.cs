/*
 * Data-access class on BaseBD with nothing beyond its Motor constructor.
 */
namespace EVROLIN.HG.BD
{
    public class SingleSignOnBD : BaseBD
    {
        public SingleSignOnBD(Motor MotorBD) : base(MotorBD)
        {

        }


    }
}
