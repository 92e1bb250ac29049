/*
 * Turns two suspicion events into news popups handed to the UI's addBlocker, shown only when
 * graphics are on and the target is watched; otherwise both calls do nothing.
 */
namespace Assets.Code
{
    /// <summary>
    /// Tells the player when people grow suspicious of the ones they watch.
    /// </summary>
    public class Checkpointer
    {
        public Map map;

        public Checkpointer(Map map)
        {
            this.map = map;
        }

        public void suspicionRises(Person suspecter, Person target)
        {
            if (map.world.graphicsOn && map.world.isWatched(target))
            {
                // Suspicion is shown as a whole percentage, truncated: 0.437 prints as 43%.
                PopupNews news = map.world.prefabStore.getNews(suspecter.getRankAndName() + " grows suspicious of " + target.getRankAndName() + ". Suspicion: " + (int)(100 * suspecter.suspicion) + "%");
                map.world.ui.addBlocker(news.gameObject);
            }
        }

        public void suspectAssigned(Person suspecter, Person target)
        {
            if (map.world.graphicsOn && map.world.isWatched(target))
            {
                PopupNews news = map.world.prefabStore.getNews("SUSPECTED\n" + suspecter.getRankAndName() + " now blames " + target.getRankAndName() + " for the darkness, and will hate them for it.");
                map.world.ui.addBlocker(news.gameObject);
            }
        }
    }
}
