/// <summary>
/// Flies a bird between random points with x and z from -20 to 30 and height 2.8 to 3.8, picking
/// the next point once distance divided by speed has elapsed.
/// </summary>
public class AmbientAnimalBird : AmbientAnimal
{
    protected override void SetNewAction()
    {
        this.Speed = 1.0f + UnityEngine.Random.value * 0.4f;
        this.TargetPosition = new UnityEngine.Vector3(
            -20f + UnityEngine.Random.value * 50f, 
            2.8f + UnityEngine.Random.value * 1f, 
            -20f + UnityEngine.Random.value * 50f);
        this.Timer = UnityEngine.Vector3.Distance(this.Trans.position, this.TargetPosition) / this.Speed;
    }
}
