namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// Sequence > Migration Tools > Remove prop channel data from Sequence Editor: the same list as
   /// the migration's; the props checked lose their channel data in the show file.
   /// </summary>
   public class FormSEChannelDelete : FormSEChannelMigration
   {
      public FormSEChannelDelete()
         : base("Remove Channel Data From Sequence Editor", "Check the props whose channel data is removed from the Sequence Editor sequence:")
      {
      }
   }
}
