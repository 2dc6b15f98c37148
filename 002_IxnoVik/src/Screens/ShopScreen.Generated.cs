/*
 * Hooks the shop screen into the screen lifecycle. Initialize loads static content, runs base
 * setup, and calls AddToManagers when addToManagers is true, which runs CustomInitialize. Activity
 * and Destroy call the base class first, then the shop's own CustomActivity and CustomDestroy.
 */
namespace IxnoVik.Screens
{
    public partial class ShopScreen
    {
        public override void Initialize(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            PostInitialize();
            base.Initialize(addToManagers);
            if (addToManagers)
            {
                AddToManagers();
            }
        }

        public override void AddToManagers()
        {
            AddToManagersBottomUp();
            CustomInitialize();
        }

        public override void Activity(bool firstTimeCalled)
        {
            base.Activity(firstTimeCalled);
            // Once the base screen reports IsActivityFinished, the shop's own input and animation
            // stop running.
            if (!IsActivityFinished)
            {
                CustomActivity(firstTimeCalled);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            CustomDestroy();
        }

        public virtual void PostInitialize()
        {
        }

        public virtual void AddToManagersBottomUp()
        {
        }

        public virtual void ConvertToManuallyUpdated()
        {
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            CustomLoadStaticContent(contentManagerName);
        }

        private object GetMember(string memberName)
        {
            return null;
        }
    }
}
