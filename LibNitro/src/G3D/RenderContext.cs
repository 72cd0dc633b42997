/*
 * What a render group draws with: the geometry command context, the model drawer (Sbc) and the
 * global 3D state (Glb).
 */
namespace LibNitro.G3D
{
    public class RenderContext
    {
        public RenderContext(CommandContext commandContext)
        {
            CommandContext = commandContext;
            Sbc = new Sbc();
            Glb = new Glb();
        }

        public CommandContext CommandContext { get; }
        public Sbc Sbc { get; }
        public Glb Glb { get; }
    }
}
