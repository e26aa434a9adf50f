namespace Ixtarex.Engine
{
// Interface that c# code must implement to provide override status
public interface IBoneOverrideStatus
{
 /// <summary>
 /// Read by the consumer to decide whether a bone is overridden.
 /// </summary>
 bool  ShouldOverride{ get;}

}

} // namespace Ixtarex.Engine
