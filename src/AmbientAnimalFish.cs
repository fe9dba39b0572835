/// <summary>
/// Swims a fish toward random nearby targets at depth -0.7, kept within x -10 to 35 and z -17 to
/// -5. On longer trips it makes the fish leap by raising and then lowering the target height near
/// the end of each timer.
/// </summary>
public class AmbientAnimalFish : AmbientAnimal
{
    private bool inAnimation;

    protected override void SetNewAction()
    {
        this.Speed = 0.6f + UnityEngine.Random.value * 0.2f;
        // Redraws a point within 5 units of the fish on x and z until all four bounds hold. When
        // an outer condition fails, the inner loops run again.
        do
        {
            do
            {
                do
                {
                    do
                    {
                        float x = this.Trans.position.x - 5f + 10f * UnityEngine.Random.value;
                        float y = -0.7f;
                        this.TargetPosition = new UnityEngine.Vector3(x, y, this.Trans.position.z - 5f + 10f * UnityEngine.Random.value);
                    }
                    while (this.TargetPosition.x < -10f);
                }
                while (this.TargetPosition.x > 35f);
            }
            while (this.TargetPosition.z < -17f);
        }
        while (this.TargetPosition.z > -5f);

        this.Timer = UnityEngine.Vector3.Distance(this.Trans.position, this.TargetPosition) / this.Speed;
    }

    protected override void Update()
    {
        // The window between 3.2 and 3.0 s remaining arms the leap, so trips shorter than 3 s
        // never leap. The target then rises to 0 between 3 and 2 s and drops to -1 between 2 and 1
        // s, which makes the base Update pitch the fish up and then down.
        if (this.Timer < 3.2f && this.Timer > 3f && !this.inAnimation)
        {
            this.inAnimation = true;
        }
        else if (this.Timer > 2f && this.Timer < 3f && this.inAnimation)
        {
            this.TargetPosition = new UnityEngine.Vector3(this.TargetPosition.x, 0f, this.TargetPosition.z);
        }
        else if (this.Timer <= 2f && this.Timer > 1f && this.inAnimation)
        {
            this.TargetPosition = new UnityEngine.Vector3(this.TargetPosition.x, -1f, this.TargetPosition.z);
        }
        else if (this.Timer <= 1f && this.inAnimation)
        {
            this.inAnimation = false;
        }

        base.Update();
    }
}
