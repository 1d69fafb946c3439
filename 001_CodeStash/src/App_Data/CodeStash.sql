-- The CodeStash schema and the rows every job relies on. Loaded by scripts/setup-db.sh.
SET client_min_messages = warning;
DROP TABLE IF EXISTS "CodeTag", "CodeSnippet", "CreatedTeam", "OwnedTeam", "Grouping", "CodeCategory", "Visibility", "Language";

CREATE TABLE "Language" (
    "LanguageId" integer PRIMARY KEY,
    "Language" varchar(100) NOT NULL,
    "LanguageCode" varchar(50) NOT NULL
);

-- Id is the CodeSnippetVisibility value, VisibilityDescription its name.
CREATE TABLE "Visibility" (
    "Id" integer PRIMARY KEY,
    "VisibilityDescription" varchar(50) NOT NULL
);

CREATE TABLE "CodeCategory" (
    "CodeCategoryId" serial PRIMARY KEY,
    "CodeCategoryName" varchar(300) NOT NULL
);

CREATE TABLE "Grouping" (
    "GroupId" serial PRIMARY KEY,
    "Description" varchar(300) NOT NULL
);

CREATE TABLE "CodeSnippet" (
    "CodeSnippetId" serial PRIMARY KEY,
    "ActualCode" text NOT NULL,
    "CodeCategoryId" integer NOT NULL REFERENCES "CodeCategory",
    "Description" text NOT NULL,
    "Title" varchar(300) NOT NULL,
    "GroupId" integer REFERENCES "Grouping" ON DELETE SET NULL,
    "LanguageId" integer NOT NULL REFERENCES "Language",
    "AspNetMembershipUserId" uuid NOT NULL,
    "Visibility" integer NOT NULL REFERENCES "Visibility",
    "Rating" integer NOT NULL DEFAULT 0,
    "TotalRatings" integer NOT NULL DEFAULT 0
);

CREATE TABLE "CodeTag" (
    "CodeTagId" serial PRIMARY KEY,
    "Description" varchar(300) NOT NULL,
    "MatchingSnippetId" integer NOT NULL REFERENCES "CodeSnippet"
);

CREATE TABLE "OwnedTeam" (
    "TeamId" serial PRIMARY KEY,
    "TeamOwnerAspMembershipUserId" uuid NOT NULL,
    "TeamDescription" varchar(300) NOT NULL
);

-- One row per member of a team.
CREATE TABLE "CreatedTeam" (
    "CreatedTeamId" serial PRIMARY KEY,
    "TeamId" integer NOT NULL,
    "AspMembershipUserId" uuid NOT NULL
);

INSERT INTO "Visibility" VALUES (1, 'Personal'), (2, 'TeamOnly'), (3, 'Public');

INSERT INTO "Language" VALUES
    (1, 'VB.NET', 'vb'), (2, 'Java', 'java'), (3, 'C#', 'csharp'), (4, 'JavaScript', 'js'),
    (5, 'SQL', 'sql'), (6, 'XML', 'xml'), (7, 'CSS', 'css'), (8, 'C++', 'cpp');

INSERT INTO "CodeCategory" ("CodeCategoryName") VALUES ('C#');
