public static class ChapterScene { public static void Build() { } }
