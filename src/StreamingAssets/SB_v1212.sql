-- The game's database, run once to make the device database SB_v1212
CREATE TABLE InterstitialPriority (Provider TEXT, Priority INTEGER);
INSERT INTO InterstitialPriority (Provider, Priority) VALUES ('CrossPromotion', 1);
INSERT INTO InterstitialPriority (Provider, Priority) VALUES ('Heyzap', 2);
INSERT INTO InterstitialPriority (Provider, Priority) VALUES ('InMobi', 3);

-- Placeholder games for the cross promotion posters, shown in this order
CREATE TABLE PromosAndOrderAndroid (Priority INTEGER, Name TEXT, Link TEXT, AppAddress TEXT);
INSERT INTO PromosAndOrderAndroid (Priority, Name, Link, AppAddress) VALUES (1, 'GameOne', 'https://play.google.com/store/apps/details?id=com.example.gameone', 'com.example.gameone');
INSERT INTO PromosAndOrderAndroid (Priority, Name, Link, AppAddress) VALUES (2, 'GameTwo', 'https://play.google.com/store/apps/details?id=com.example.gametwo', 'com.example.gametwo');
INSERT INTO PromosAndOrderAndroid (Priority, Name, Link, AppAddress) VALUES (3, 'GameThree', 'https://play.google.com/store/apps/details?id=com.example.gamethree', 'com.example.gamethree');
