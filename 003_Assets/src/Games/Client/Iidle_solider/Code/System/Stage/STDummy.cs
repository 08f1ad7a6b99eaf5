/*
 * Minimal concrete stage with no stage type, named DummyStage, whose Run does nothing each frame.
 */
namespace Game
{
    public class CCtStageDummy : CCtStage
    {
        public CCtStageDummy()
            : base(CCtStage.ESTAGE_UNSPECIFIED)
        {
        }

        ~CCtStageDummy()
        {
        }

        public override string StageName()
        {
            return "DummyStage";
        }

        public override void Run(int iSkip, float fTimePass)
        {
        }
    }
}
